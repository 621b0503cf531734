using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms.Internals;

/// <summary>
/// The window's hotkeys: a key press in the browser that matches one runs its action on the
/// window's thread, and the browser goes on with the key as usual.
/// </summary>
internal sealed class CustomKeyboardHandler : IKeyboardHandler
{
	private static List<HotKey> hotKeys = new List<HotKey>();

	private BrowserHost host;

	public CustomKeyboardHandler(BrowserHost browserHost)
	{
		host = browserHost;
	}

	public static void AddHotKey(Form form, Action action, Keys key, bool control, bool shift, bool alt)
	{
		hotKeys.Add(new HotKey { Form = form, Action = action, Key = key, Control = control, Shift = shift, Alt = alt });
	}

	public bool OnPreKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut)
	{
		if (type != KeyType.RawKeyDown)
		{
			return false;
		}
		foreach (HotKey hotKey in hotKeys)
		{
			if ((int)hotKey.Key == windowsKeyCode
				&& hotKey.Control == ((modifiers & CefEventFlags.ControlDown) != 0)
				&& hotKey.Shift == ((modifiers & CefEventFlags.ShiftDown) != 0)
				&& hotKey.Alt == ((modifiers & CefEventFlags.AltDown) != 0))
			{
				hotKey.Form.InvokeOnUiThreadIfRequired(hotKey.Action);
			}
		}
		return false;
	}

	private sealed class HotKey
	{
		public Form Form;
		public Action Action;
		public Keys Key;
		public bool Control;
		public bool Shift;
		public bool Alt;
	}
}
