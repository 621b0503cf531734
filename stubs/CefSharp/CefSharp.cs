// Stand-in for CefSharp (Chromium is a renderer and is not rebuilt): the members Support Tools
// calls. ChromiumWebBrowser is a plain Control with no rendering and no script: it keeps its
// address and history, fetches http pages to see whether they load, and raises the load events;
// its key presses go to its KeyboardHandler; the cookie manager keeps cookies in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CefSharp
{
    public enum CefState { Default, Enabled, Disabled }
    public enum CefErrorCode { None = 0, Failed = -2, Aborted = -3, InvalidUrl = -300, InternetDisconnected = -106, ConnectionRefused = -102, NameNotResolved = -105 }
    public enum CefMenuCommand { NoCommand = -1 }
    [Flags] public enum CefEventFlags { None = 0, ShiftDown = 2, ControlDown = 4, AltDown = 8 }
    public enum KeyType { RawKeyDown, KeyUp }
    public enum WindowOpenDisposition { NewPopup = 5 }

    public interface IWebBrowser { string Address { get; } }
    public interface IFrame { void ExecuteJavaScriptAsync(string code, string scriptUrl, int startLine); }
    public interface IBrowser { IFrame MainFrame { get; } }
    public interface IBrowserSettings { }
    public interface IPopupFeatures { }
    public interface IWindowInfo { }
    public interface IContextMenuParams { }
    public interface IRunContextMenuCallback { }
    public interface IRequest { string Url { get; } }

    public interface IMenuModel
    {
        int Count { get; }
        bool Clear();
    }

    public interface ILoadHandler
    {
        void OnLoadingStateChange(IWebBrowser browserControl, LoadingStateChangedEventArgs loadingStateChangedArgs);
        void OnFrameLoadStart(IWebBrowser browserControl, FrameLoadStartEventArgs frameLoadStartArgs);
        void OnFrameLoadEnd(IWebBrowser browserControl, FrameLoadEndEventArgs frameLoadEndArgs);
        void OnLoadError(IWebBrowser browserControl, LoadErrorEventArgs loadErrorArgs);
    }

    public interface IKeyboardHandler
    {
        bool OnPreKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut);
    }

    public interface IRequestHandler
    {
        bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect);
    }

    public interface IDownloadHandler
    {
        void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);
    }

    public interface IBeforeDownloadCallback { }

    public interface IDragHandler
    {
        bool OnDragEnter(IWebBrowser chromiumWebBrowser, IBrowser browser, IDragData dragData, DragOperationsMask mask);
    }

    public interface IDragData { }
    [Flags] public enum DragOperationsMask { None = 0, Copy = 1, Link = 2, Move = 16 }

    public interface IContextMenuHandler
    {
        void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model);
    }

    public interface ILifeSpanHandler
    {
        bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser);
    }

    public interface ICookieVisitor : IDisposable
    {
        bool Visit(Cookie cookie, int count, int total, ref bool deleteCookie);
    }

    public interface ICookieManager
    {
        bool SetCookie(string url, Cookie cookie, object callback);
        bool VisitUrlCookies(string url, bool includeHttpOnly, ICookieVisitor visitor);
        bool VisitAllCookies(ICookieVisitor visitor);
    }

    public class Cookie
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Domain { get; set; }
        public string Path { get; set; } = "/";
        public DateTime? Expires { get; set; }
    }

    public class DownloadItem
    {
        public string Url { get; set; }
        public string SuggestedFileName { get; set; }
        public long TotalBytes { get; set; }
    }

    public class BrowserSettings : IBrowserSettings
    {
        public CefState FileAccessFromFileUrls { get; set; }
        public CefState UniversalAccessFromFileUrls { get; set; }
        public CefState Javascript { get; set; }
        public CefState TabToLinks { get; set; }
    }

    /// <summary>Keeps cookies in memory; a URL's cookies are those whose domain ends its host.</summary>
    public sealed class CookieManager : ICookieManager
    {
        private readonly List<Cookie> cookies = new List<Cookie>();

        public bool SetCookie(string url, Cookie cookie, object callback)
        {
            if (string.IsNullOrEmpty(cookie.Domain))
                cookie.Domain = new Uri(url).Host;
            lock (cookies)
            {
                cookies.RemoveAll(c => c.Name == cookie.Name && c.Domain == cookie.Domain && c.Path == cookie.Path);
                cookies.Add(cookie);
            }
            return true;
        }

        public bool VisitUrlCookies(string url, bool includeHttpOnly, ICookieVisitor visitor)
        {
            Uri uri;
            string host = Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.Host : url;
            return Visit(c => ("." + host).EndsWith("." + c.Domain.TrimStart('.')), visitor);
        }

        public bool VisitAllCookies(ICookieVisitor visitor)
        {
            return Visit(c => true, visitor);
        }

        // Visits synchronously and answers whether any cookie was visited.
        private bool Visit(Predicate<Cookie> match, ICookieVisitor visitor)
        {
            List<Cookie> found;
            lock (cookies)
                found = cookies.FindAll(match);
            for (int i = 0; i < found.Count; i++)
            {
                bool delete = false;
                if (!visitor.Visit(found[i], i, found.Count, ref delete))
                    break;
            }
            visitor.Dispose();
            return found.Count > 0;
        }
    }

    public static class Cef
    {
        private static readonly CookieManager cookieManager = new CookieManager();

        public static ICookieManager GetGlobalCookieManager()
        {
            return cookieManager;
        }
    }

    public class AddressChangedEventArgs : EventArgs
    {
        public AddressChangedEventArgs(string address) { Address = address; }
        public string Address { get; private set; }
    }

    public class TitleChangedEventArgs : EventArgs
    {
        public TitleChangedEventArgs(string title) { Title = title; }
        public string Title { get; private set; }
    }

    public class StatusMessageEventArgs : EventArgs
    {
        public StatusMessageEventArgs(string value) { Value = value; }
        public string Value { get; private set; }
    }

    public class IsBrowserInitializedChangedEventArgs : EventArgs
    {
        public IsBrowserInitializedChangedEventArgs(bool isBrowserInitialized) { IsBrowserInitialized = isBrowserInitialized; }
        public bool IsBrowserInitialized { get; private set; }
    }

    public class LoadingStateChangedEventArgs : EventArgs
    {
        public LoadingStateChangedEventArgs(IBrowser browser, bool canGoBack, bool canGoForward, bool isLoading)
        {
            Browser = browser; CanGoBack = canGoBack; CanGoForward = canGoForward; IsLoading = isLoading;
        }
        public IBrowser Browser { get; private set; }
        public bool CanGoBack { get; private set; }
        public bool CanGoForward { get; private set; }
        public bool IsLoading { get; private set; }
    }

    public class FrameLoadStartEventArgs : EventArgs
    {
        public FrameLoadStartEventArgs(IFrame frame, string url) { Frame = frame; Url = url; }
        public IFrame Frame { get; private set; }
        public string Url { get; private set; }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(IFrame frame, string url, int httpStatusCode) { Frame = frame; Url = url; HttpStatusCode = httpStatusCode; }
        public IFrame Frame { get; private set; }
        public string Url { get; private set; }
        public int HttpStatusCode { get; private set; }
    }

    public class LoadErrorEventArgs : EventArgs
    {
        public LoadErrorEventArgs(IFrame frame, CefErrorCode errorCode, string errorText, string failedUrl)
        {
            Frame = frame; ErrorCode = errorCode; ErrorText = errorText; FailedUrl = failedUrl;
        }
        public IFrame Frame { get; private set; }
        public CefErrorCode ErrorCode { get; private set; }
        public string ErrorText { get; private set; }
        public string FailedUrl { get; private set; }
    }
}

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control, IWebBrowser, IBrowser, IFrame, IRequest
    {
        private readonly List<string> history = new List<string>();
        private readonly Dictionary<string, string> pages = new Dictionary<string, string>();
        private int index = -1;
        private string requested;

        public ChromiumWebBrowser(string address)
        {
            Address = address;
            requested = address;
        }

        public string Address { get; private set; }
        public string Title { get; private set; }
        /// <summary>The text of the page shown: the fetched body or the html given to LoadHtml.</summary>
        public string Content { get; private set; }
        public bool IsBrowserInitialized { get; private set; }
        public bool IsLoading { get; private set; }
        public bool CanGoBack { get { return index > 0; } }
        public bool CanGoForward { get { return index < history.Count - 1; } }
        public IBrowserSettings BrowserSettings { get; set; }
        public IKeyboardHandler KeyboardHandler { get; set; }
        public IRequestHandler RequestHandler { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }
        public ILoadHandler LoadHandler { get; set; }
        public IDragHandler DragHandler { get; set; }
        public IContextMenuHandler MenuHandler { get; set; }
        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public Dictionary<string, object> JavascriptObjects { get; } = new Dictionary<string, object>();
        public IFrame MainFrame { get { return this; } }
        string IRequest.Url { get { return requested; } }

        public event EventHandler<AddressChangedEventArgs> AddressChanged;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public event EventHandler<StatusMessageEventArgs> StatusMessage;
        public event EventHandler<TitleChangedEventArgs> TitleChanged;
        public event EventHandler<IsBrowserInitializedChangedEventArgs> IsBrowserInitializedChanged;
        public event EventHandler<LoadErrorEventArgs> LoadError;

        public IBrowser GetBrowser()
        {
            return this;
        }

        public void RegisterJsObject(string name, object objectToBind, object options)
        {
            JavascriptObjects[name] = objectToBind;
        }

        /// <summary>No script runs in the stand-in.</summary>
        public void ExecuteJavaScriptAsync(string code, string scriptUrl, int startLine)
        {
        }

        public void Load(string url)
        {
            Navigate(url, null, true);
        }

        public void LoadHtml(string html, string url)
        {
            Navigate(url, html, true);
        }

        public void Back()
        {
            if (CanGoBack)
                Navigate(history[--index], null, false);
        }

        public void Forward()
        {
            if (CanGoForward)
                Navigate(history[++index], null, false);
        }

        public void Reload()
        {
            if (index >= 0)
                Navigate(history[index], null, false);
        }

        /// <summary>What a page's window.open does: the LifeSpanHandler decides, else it loads here.</summary>
        public void OpenPopup(string targetUrl)
        {
            bool noJavascriptAccess = false;
            IWebBrowser newBrowser;
            if (LifeSpanHandler == null || !LifeSpanHandler.OnBeforePopup(this, this, this, targetUrl, string.Empty, WindowOpenDisposition.NewPopup, true, null, null, BrowserSettings, ref noJavascriptAccess, out newBrowser))
                Load(targetUrl);
        }

        /// <summary>A key press: the KeyboardHandler first, then the browser's own keys.</summary>
        public bool SendKey(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            CefEventFlags modifiers = ((keyData & Keys.Shift) != 0 ? CefEventFlags.ShiftDown : 0)
                | ((keyData & Keys.Control) != 0 ? CefEventFlags.ControlDown : 0)
                | ((keyData & Keys.Alt) != 0 ? CefEventFlags.AltDown : 0);
            bool shortcut = false;
            if (KeyboardHandler != null && KeyboardHandler.OnPreKeyEvent(this, this, KeyType.RawKeyDown, (int)key, 0, modifiers, (keyData & Keys.Alt) != 0, ref shortcut))
                return true;
            if ((key == Keys.Back && modifiers == CefEventFlags.None) || (key == Keys.Left && modifiers == CefEventFlags.AltDown))
                Back();
            else if ((key == Keys.Back && modifiers == CefEventFlags.ShiftDown) || (key == Keys.Right && modifiers == CefEventFlags.AltDown))
                Forward();
            else
                return false;
            return true;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            return SendKey(keyData) || base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            IsBrowserInitialized = true;
            if (IsBrowserInitializedChanged != null)
                IsBrowserInitializedChanged(this, new IsBrowserInitializedChangedEventArgs(true));
            if (index < 0)
                Load(Address);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right)
                return;
            MenuModel model = new MenuModel();
            model.Items.Add(new ToolStripMenuItem("Back", null, (s, a) => Back()) { Enabled = CanGoBack });
            model.Items.Add(new ToolStripMenuItem("Forward", null, (s, a) => Forward()) { Enabled = CanGoForward });
            model.Items.Add(new ToolStripMenuItem("Reload", null, (s, a) => Reload()));
            if (MenuHandler != null)
                MenuHandler.OnBeforeContextMenu(this, this, this, null, model);
            if (model.Count > 0)
                model.Show(this, e.Location);
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            if (DragHandler != null && DragHandler.OnDragEnter(this, this, null, (DragOperationsMask)e.AllowedEffect))
                e.Effect = DragDropEffects.None;
        }

        private void Navigate(string url, string html, bool addToHistory)
        {
            requested = url;
            if (RequestHandler != null && RequestHandler.OnBeforeBrowse(this, this, this, this, true, false))
                return;
            if (addToHistory)
            {
                history.RemoveRange(index + 1, history.Count - index - 1);
                history.Add(url);
                index = history.Count - 1;
            }
            if (html != null)
                pages[url] = html;
            Address = url;
            if (AddressChanged != null)
                AddressChanged(this, new AddressChangedEventArgs(url));
            RaiseLoadingState(true);
            if (LoadHandler != null)
                LoadHandler.OnFrameLoadStart(this, new FrameLoadStartEventArgs(this, url));

            int status;
            string error = Fetch(url, out status);
            if (error == null)
            {
                Match title = Regex.Match(Content, "<title>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                Title = title.Success ? title.Groups[1].Value.Trim() : url;
                if (TitleChanged != null)
                    TitleChanged(this, new TitleChangedEventArgs(Title));
                if (LoadHandler != null)
                    LoadHandler.OnFrameLoadEnd(this, new FrameLoadEndEventArgs(this, url, status));
            }
            else
            {
                LoadErrorEventArgs args = new LoadErrorEventArgs(this, status == 0 ? CefErrorCode.InvalidUrl : (CefErrorCode)status, error, url);
                if (LoadHandler != null)
                    LoadHandler.OnLoadError(this, args);
                if (LoadError != null)
                    LoadError(this, args);
            }
            RaiseLoadingState(false);
            Invalidate();
        }

        /// <summary>Shows the address and the page's text as they are: the stand-in renders nothing.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawString(Address + "\n\n" + Content, Font, System.Drawing.Brushes.Black, ClientRectangle);
        }

        private void RaiseLoadingState(bool loading)
        {
            IsLoading = loading;
            LoadingStateChangedEventArgs args = new LoadingStateChangedEventArgs(this, CanGoBack, CanGoForward, loading);
            if (LoadHandler != null)
                LoadHandler.OnLoadingStateChange(this, args);
            if (LoadingStateChanged != null)
                LoadingStateChanged(this, args);
            if (StatusMessage != null)
                StatusMessage(this, new StatusMessageEventArgs(loading ? Address : string.Empty));
        }

        // Gives the page's text, or an error text with the error code in status.
        private string Fetch(string url, out int status)
        {
            status = 200;
            string html;
            if (pages.TryGetValue(url, out html))
            {
                Content = html;
                return null;
            }
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https" && uri.Scheme != "file"))
            {
                status = (int)CefErrorCode.InvalidUrl;
                return "ERR_INVALID_URL";
            }
            try
            {
                WebRequest request = WebRequest.Create(uri);
                request.Timeout = 10000;
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    Content = reader.ReadToEnd();
                return null;
            }
            catch (WebException ex)
            {
                if (ex.Response != null)
                {
                    using (StreamReader reader = new StreamReader(ex.Response.GetResponseStream()))
                        Content = reader.ReadToEnd();
                    status = (int)((HttpWebResponse)ex.Response).StatusCode;
                    return null;
                }
                status = (int)(ex.Status == WebExceptionStatus.NameResolutionFailure ? CefErrorCode.NameNotResolved : ex.Status == WebExceptionStatus.ConnectFailure ? CefErrorCode.ConnectionRefused : CefErrorCode.Failed);
                return ex.Message;
            }
            catch (IOException ex)
            {
                status = (int)CefErrorCode.Failed;
                return ex.Message;
            }
        }

        private sealed class MenuModel : ContextMenuStrip, IMenuModel
        {
            public int Count { get { return Items.Count; } }

            public bool Clear()
            {
                Items.Clear();
                return true;
            }
        }
    }
}

namespace CefSharp.WinForms.Internals
{
    public static class ControlExtensions
    {
        public static void InvokeOnUiThreadIfRequired(this Control control, Action action)
        {
            if (control.InvokeRequired)
                control.BeginInvoke(action);
            else
                action();
        }
    }
}
