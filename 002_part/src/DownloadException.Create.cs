using System;

internal sealed partial class DownloadException
{
	/// <summary>
	/// The server's answer to a failed download, with the DownloadService method it failed in.
	/// </summary>
	internal static DownloadException Create(string message, string methodName, Exception innerException)
	{
		return new DownloadException(message, typeof(DownloadService).Name, methodName, innerException);
	}

	private void SetClassName(string value)
	{
		this.className = value;
	}

	private void SetMethodName(string value)
	{
		this.methodName = value;
	}
}
