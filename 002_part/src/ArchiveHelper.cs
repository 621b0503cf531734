using System.IO;

/// <summary>
/// The folder downloads come down into, and the reporter of their progress.
/// </summary>
internal static class ArchiveHelper
{
	private static string extractDirectory;

	private static ProgressReporter reporter;

	public static string ExtractDirectory()
	{
		return extractDirectory;
	}

	public static void SetExtractDirectory(string value)
	{
		extractDirectory = value;
	}

	public static void SetReporter(ProgressReporter value)
	{
		reporter = value;
	}

	/// <summary>
	/// Deletes what earlier downloads left; a file still in use stays.
	/// </summary>
	public static void ClearCache()
	{
		if (!Directory.Exists(extractDirectory))
		{
			return;
		}
		foreach (string file in Directory.GetFiles(extractDirectory))
		{
			try
			{
				File.Delete(file);
			}
			catch (IOException)
			{
			}
		}
	}
}
