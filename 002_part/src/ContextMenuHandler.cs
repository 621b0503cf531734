using CefSharp;

internal sealed class ContextMenuHandler : IContextMenuHandler
{
	public ContextMenuHandler()
	{
	}

	/// <summary>
	/// When the verbose setting is on, clearing the model leaves nothing to show, so no menu
	/// appears.
	/// </summary>
	public void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
	{
		if (AppSettings.IsVerbose())
		{
			model.Clear();
		}
	}

	public bool OnContextMenuCommand(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
	{
		return false;
	}

	public void OnContextMenuDismissed(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame)
	{
	}

	/// <summary>
	/// False leaves menu display to the browser's default handling.
	/// </summary>
	public bool RunContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
	{
		return false;
	}
}
