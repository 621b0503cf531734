using CefSharp;

/// <summary>
/// Refuses what is dragged onto the browser, so that a dropped file does not replace the page.
/// </summary>
internal sealed class DragHandler : IDragHandler
{
	public bool OnDragEnter(IWebBrowser chromiumWebBrowser, IBrowser browser, IDragData dragData, DragOperationsMask mask)
	{
		return true;
	}
}
