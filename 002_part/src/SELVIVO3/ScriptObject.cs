using CefSharp.WinForms.Internals;

namespace SELVIVO3
{
	/// <summary>
	/// The object the page's script calls; each call runs on the window's thread.
	/// </summary>
	public sealed class ScriptObject
	{
		public void ApplyPageInfo(string data)
		{
			BrowserHost.Instance.InvokeOnUiThreadIfRequired(() => BrowserHost.Instance.ApplyPageInfo(data));
		}

		public void StartDownloadWait()
		{
			BrowserHost.Instance.InvokeOnUiThreadIfRequired(() => BrowserHost.Instance.StartDownloadWait());
		}

		public void GoBack()
		{
			BrowserHost.Instance.InvokeOnUiThreadIfRequired(() => BrowserHost.Instance.GoBack());
		}

		public void GoForward()
		{
			BrowserHost.Instance.InvokeOnUiThreadIfRequired(() => BrowserHost.Instance.GoForward());
		}

		public void ReloadPage()
		{
			BrowserHost.Instance.InvokeOnUiThreadIfRequired(() => BrowserHost.Instance.ReloadPage());
		}
	}
}
