using CefSharp;

internal sealed partial class LifeSpanHandler : ILifeSpanHandler
{
	private static BrowserHost host;

	public LifeSpanHandler(BrowserHost browserHost)
	{
		Host = browserHost;
	}

	/// <summary>
	/// Popups never get their own window: the target URL is reopened in the host instead, and
	/// returning true cancels the native popup.
	/// </summary>
	public bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
	{
		// Must be assigned on every path because it is an out parameter; null means no separate
		// browser.
		newBrowser = null;
		if (Host != null)
		{
			// Each call checks Host again, so a missing host skips both steps without throwing.
			Host.ShowBusy(false);
		}
		if (Host != null)
		{
			Host.OpenUrl(targetUrl, true);
		}
		return true;
	}

	public void OnAfterCreated(IWebBrowser chromiumWebBrowser, IBrowser browser)
	{
	}

	public bool DoClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
	{
		// False lets the browser carry on with its default close.
		return false;
	}

	public void OnBeforeClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
	{
	}
}
