using CefSharp;
using CefSharp.WinForms.Internals;

/// <summary>
/// The browser's download becomes the window's PendingDownload, which DownloadService then
/// brings down itself; the browser's own download is not continued.
/// </summary>
internal sealed class DownloadHandler : IDownloadHandler
{
	private BrowserHost host;

	public DownloadHandler(BrowserHost browserHost)
	{
		host = browserHost;
	}

	public void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, CefSharp.DownloadItem downloadItem, IBeforeDownloadCallback callback)
	{
		lock (host.SyncRoot)
		{
			host.PendingDownload = new DownloadItem { Url = downloadItem.Url, SuggestedFileName = downloadItem.SuggestedFileName, TotalBytes = downloadItem.TotalBytes };
		}
		host.InvokeOnUiThreadIfRequired(() => host.StartDownloadWait());
	}
}
