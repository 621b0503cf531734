using System;

internal sealed partial class DownloadException : Exception
{
	/// <summary>
	/// Keeps the failing class and method names beside the message, and the inner exception as the
	/// cause.
	/// </summary>
	public DownloadException(string message, string className, string methodName, Exception innerException) : base(message, innerException)
	{
		this.SetClassName(className);
		this.SetMethodName(methodName);
	}

	private string className;

	private string methodName;
}
