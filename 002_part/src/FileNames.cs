using System.IO;

internal static class FileNames
{
	/// <summary>
	/// Copies the downloaded file beside itself under its own name and extension, so that it opens
	/// with the program for its type; false when there is nothing to open.
	/// </summary>
	public static bool PrepareForOpening(string localPath, string fileName, ref string target, string extension)
	{
		if (!File.Exists(localPath) || string.IsNullOrEmpty(fileName))
		{
			return false;
		}
		target = Path.Combine(Path.GetDirectoryName(localPath), GetSafeFileName(fileName));
		if (!string.IsNullOrEmpty(extension) && Path.GetExtension(target) != extension)
		{
			target += extension;
		}
		File.Copy(localPath, target, true);
		return true;
	}

	public static string GetSafeFileName(string fileName)
	{
		foreach (char c in "\\/:*?\"<>|")
		{
			fileName = fileName.Replace(c, '_');
		}
		return fileName;
	}
}
