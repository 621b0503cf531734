using CefSharp;

/// <summary>
/// Lets the window's browser go to every address it is sent to.
/// </summary>
internal sealed class BrowserRequestHandler : IRequestHandler
{
	private BrowserHost host;

	public BrowserRequestHandler(BrowserHost browserHost)
	{
		host = browserHost;
	}

	public bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
	{
		return false;
	}
}
