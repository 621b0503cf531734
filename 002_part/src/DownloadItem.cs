using System.Collections.Generic;
using System.IO;

/// <summary>
/// A file to bring down for an object: its address, its name and size, its attributes, and where
/// it lands in ArchiveHelper's folder.
/// </summary>
public sealed class DownloadItem
{
	public long Id;

	public string Url;

	public string SuggestedFileName;

	public long TotalBytes;

	private Dictionary<object, object> attributes = new Dictionary<object, object>();

	public string GetFileName()
	{
		return SuggestedFileName;
	}

	public string GetExtension()
	{
		return Path.GetExtension(SuggestedFileName);
	}

	/// <summary>
	/// The downloaded bytes, under the object's id until they are opened under their own name.
	/// </summary>
	public string GetLocalPath()
	{
		return Path.Combine(ArchiveHelper.ExtractDirectory(), Id.ToString());
	}

	public Dictionary<object, object> GetAttributes()
	{
		return attributes;
	}

	public string GetTypeDescription()
	{
		return GetExtension().TrimStart('.').ToUpper();
	}
}
