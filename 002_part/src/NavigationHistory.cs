using System.Collections.Generic;
using CefSharp;

/// <summary>
/// The page each address showed, kept as the user moves back and forward.
/// </summary>
internal static class NavigationHistory
{
	private static Dictionary<string, PageInfo> pages = new Dictionary<string, PageInfo>();

	public static void Update(IWebBrowser browser, BrowserHost host)
	{
		PageInfo info = new PageInfo();
		info.SetTitle(host.Text);
		info.SetKey(host.CurrentId);
		pages[browser.Address] = info;
	}
}
