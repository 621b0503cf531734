using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// A task on a downloaded file: Execute brings the file down once, into ArchiveHelper's folder,
/// with the browser's cookie, while the window shows the progress and keeps answering.
/// </summary>
internal abstract class TaskBase : ActionBase
{
	public string Title;

	public string Command;

	public string Argument;

	public DownloadItem CurrentJob;

	public override bool Execute()
	{
		string localPath = this.CurrentJob.GetLocalPath();
		if (File.Exists(localPath))
		{
			return true;
		}
		BrowserHost host = BrowserHost.Instance;
		CancellationTokenSource source = new CancellationTokenSource();
		host.SetCancellationSource(source);
		host.Token = source.Token;
		host.Cancelled = false;
		string url = this.CurrentJob.Url;
		string fileName = this.CurrentJob.GetFileName();
		System.Net.Cookie cookie = CookieHelper.GetCookie(StringDecoder.Decode(-930667536), new Uri(url).Host);
		Task<string> download = Task.Run(() =>
		{
			string name = fileName;
			DownloadService.DownloadWithProgress(url, localPath, ref name, cookie);
			return name;
		});
		while (!download.IsCompleted)
		{
			DownloadService.GetListener().Pump();
			Thread.Sleep(20);
		}
		DownloadService.GetListener().Pump();
		this.CurrentJob.SuggestedFileName = download.Result ?? fileName;
		return !host.Cancelled;
	}

	public override string ToString()
	{
		return this.Title;
	}
}
