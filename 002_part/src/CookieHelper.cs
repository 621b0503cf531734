using System;
using System.Collections.Generic;
using System.Threading;
using CefSharp;

internal sealed partial class CookieHelper
{
	public CookieHelper()
	{
	}

	/// <summary>
	/// Returns null when no cookie with that name was visited; otherwise copies name, value, path
	/// and domain.
	/// </summary>
	internal static System.Net.Cookie GetCookie(string name, string domain)
	{
		CefSharp.Cookie cookie = null;
		Dictionary<string, CefSharp.Cookie> dictionary = CookieHelper.GetCookies(domain);
		if (dictionary.ContainsKey(name))
		{
			cookie = dictionary[name];
		}
		if (cookie == null)
		{
			return null;
		}
		return new System.Net.Cookie(cookie.Name, cookie.Value, cookie.Path, cookie.Domain);
	}

	/// <summary>
	/// A null domain visits every cookie; otherwise only those sent for a URL built from the
	/// domain.
	/// </summary>
	internal static Dictionary<string, CefSharp.Cookie> GetCookies(string domain)
	{
		CookieHelper.CookieCollector collector = new CookieHelper.CookieCollector();
		if (domain != null)
		{
			if (Cef.GetGlobalCookieManager().VisitUrlCookies(StringDecoder.Decode(-930675530) + domain, false, collector))
			{
				// Blocks only when the visit was started; if it returns false the result is read
				// at once, possibly empty.
				collector.WaitForCompletion();
			}
		}
		else if (Cef.GetGlobalCookieManager().VisitAllCookies(collector))
		{
			collector.WaitForCompletion();
		}
		return collector.GetResult();
	}

	private sealed partial class CookieCollector : ICookieVisitor, IDisposable
	{
		public CookieCollector()
		{
		}

		public bool Visit(CefSharp.Cookie cookie, int count, int total, ref bool deleteCookie)
		{
			// Add throws on a repeated cookie name, so two cookies with the same name in different
			// paths would fail the visit.
			this.cookies.Add(cookie.Name, cookie);
			// Count is zero-based, so the last cookie has count equal to total minus one.
			if (count == total - 1)
			{
				CookieHelper.CookieCollector.VisitComplete.Set();
			}
			return true;
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// The finalizer also signals, so a waiter is released even when no cookie was visited.
		/// </summary>
		~CookieCollector()
		{
			CookieHelper.CookieCollector.VisitComplete.Set();
		}

		private Dictionary<string, CefSharp.Cookie> cookies = new Dictionary<string, CefSharp.Cookie>();

		/// <summary>
		/// Static and never reset, so once set it stays signalled for all later collectors.
		/// </summary>
		public static ManualResetEvent VisitComplete = new ManualResetEvent(false);
	}
}
