using System.Collections.Generic;

internal sealed partial class CookieHelper
{
	private sealed partial class CookieCollector
	{
		public void WaitForCompletion()
		{
			CookieHelper.CookieCollector.VisitComplete.WaitOne();
		}

		public Dictionary<string, CefSharp.Cookie> GetResult()
		{
			return this.cookies;
		}
	}
}
