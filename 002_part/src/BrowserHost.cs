/*
 * Hosts an embedded CefSharp Chromium browser in a WinForms window and drives it from command
 * strings that arrive on the command line or through WM_COPYDATA. ParseCommandArgument turns a
 * command into Command, ObjectId and ChildId, which AppSettings formatters turn into page URLs.
 * The constructor builds the browser and runs the startup command, Load sizes the window and
 * registers reporters, and Shown waits for the browser, sets a cookie and loads the stored page
 * address. Browser callbacks are marshalled to the UI thread with InvokeOnUiThreadIfRequired, and
 * volatile static flags coordinate navigation between those callbacks. WndProc replaces the native
 * maximize with a fixed-width, full-height layout, and downloads are handed to a polling task
 * through PendingDownload under SyncRoot.
 */
#region

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using CefSharp;
using CefSharp.WinForms;
using CefSharp.WinForms.Internals;

#endregion

public sealed partial class BrowserHost : Form, ProgressReporter, ILoadHandler, ProgressListener
{
    #region Constants

    /// <summary>
    /// Win32 codes in decimal: WM_COPYDATA is 0x4A, WM_NCLBUTTONDBLCLK 0xA3, WM_SYSCOMMAND 0x112,
    /// WM_SIZING 0x214, WM_MOVING 0x216 and SC_MAXIMIZE 0xF030.
    /// </summary>
    private const int WM_COPYDATA = 74;

    private const int WM_NCLBUTTONDBLCLK = 163;

    private const int WM_SYSCOMMAND = 274;

    private const int WM_SIZING = 532;

    private const int WM_MOVING = 534;

    private const int SC_MAXIMIZE = 61488;

    #endregion

    #region Static Fields

    /// <summary>
    /// Each new form overwrites this, so it refers to the most recently constructed one.
    /// </summary>
    public static BrowserHost Instance;

    /// <summary>
    /// False until the first page load finishes in OnLoadFinished; InitialPage polls it while
    /// waiting for the browser.
    /// </summary>
    private static volatile bool browserReady;

    /// <summary>
    /// Set by GoBack and GoForward, and cleared when loading stops or a page URL is built. While
    /// either flag is set, the hotkey commands and UpdatePageInfo do nothing.
    /// </summary>
    private static volatile bool navigatingBack;

    private static volatile bool navigatingForward;

    /// <summary>
    /// Receives every line from LogMessage and LogFormat; while it is null, log output is dropped.
    /// </summary>
    internal static Action<string> LogHandler;

    #endregion

    #region Fields

    /// <summary>
    /// Handoff slot for a download. WaitForDownload polls it under SyncRoot until it is non-null,
    /// and OnDownloadAvailable consumes it and resets it to null.
    /// </summary>
    public DownloadItem PendingDownload;

    /// <summary>
    /// While this or IsDownloading is set, a finished page load leaves the spinner on;
    /// IsDownloading also stops status-bar text updates.
    /// </summary>
    public bool IsBusy;

    public bool IsDownloading { get; set; }

    private long totalBytes;

    private bool cancelled;

    internal ChromiumWebBrowser browser;

    private Thread workerThread;

    /// <summary>
    /// Fixed window width computed in InitializeWindow, used as MaximumSize.Width and as the width
    /// when maximizing. It is zero until then, and AdjustResizeLimit leaves MaximumSize alone while
    /// it is zero.
    /// </summary>
    private int maxWidth;

    public string Command;

    public string ObjectId;

    public string ChildId;

    /// <summary>
    /// Id of the page shown now. ProcessCommand skips loading when an incoming ObjectId equals it,
    /// and ApplyPageInfo updates it from page data.
    /// </summary>
    public string CurrentId;

    /// <summary>
    /// Device name of the monitor the window was last on, so BrowserHost_Move logs only monitor
    /// changes.
    /// </summary>
    private string lastDeviceName;

    /// <summary>
    /// The bounds from before the custom maximize, together with windowFixed, which marks that
    /// state as active. ForceRestoreWindow uses them to undo it, and WM_MOVING keeps the saved size
    /// while the state is active.
    /// </summary>
    private Size savedSize;

    private Point savedLocation;

    private bool windowFixed;

    private IContainer components;

    private ToolStripContainer toolStripContainer;

    private PictureBox loadingCircle;

    private StatusStrip statusStrip;

    private ToolStrip toolStrip;

    private ToolStripButton backButton;

    private ToolStripButton forwardButton;

    private ToolStripButton toolButton3;

    private ToolStripButton toolButton4;

    private ToolStripButton toolButton5;

    private ToolStripButton toolButton6;

    private ToolStripButton toolButton7;

    private ToolStripLabel toolLabel;

    private ToolStripButton toolButton8;

    private ToolStripTextBox addressTextBox;

    private ToolStripStatusLabel statusLabel;

    private BackgroundWorker backgroundWorker;

    private Panel panel1;

    private Panel headerPanel;

    private ToolStripProgressBar progressBar;

    private ToolStripStatusLabel cancelLink;

    /// <summary>
    /// Cancelled by cancelLink_Click and supplied through SetCancellationSource.
    /// </summary>
    private CancellationTokenSource cancellationSource;

    private CancellationToken cancellationToken;

    public string Host = StringDecoder.Decode(-930666987);

    public string Port = StringDecoder.Decode(-930666901);

    public object SyncRoot = new object();

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Order matters here. InitializeComponent must run before SetStyleBrowser adds the browser to
    /// panel1, and the browser must exist before the startup command is handled, because
    /// ProcessCommand may call browser.Load.
    /// </summary>
    public BrowserHost()
    {
        SetWindowFixed(false);

        Instance = this;

        InitializeComponent();

        this.Text = StringDecoder.Decode(-930666822);

        SetStyleBrowser(GetStartUrl());

        toolStrip.Visible = false;
        statusStrip.Visible = false;
        loadingCircle.Enabled = false;
        loadingCircle.Visible = false;

        AppSettings.SetVersion(Path.GetDirectoryName(Application.ExecutablePath) + StringDecoder.Decode(-930666837));
        AppSettings.SetSilent(true);
        AppSettings.SetProductName(this.GetType().Name);
        AppSettings.SetDebugMode(false);

        // Arguments after the executable path are joined with a separator string, trimmed and
        // handled like a WM_COPYDATA command. CurrentId is then taken from ObjectId whatever
        // ProcessCommand did.
        string[] args = Environment.GetCommandLineArgs();
        if (args.Length > 1)
        {
            string s = string.Empty;
            for (var i = 1; i < args.Length; i++)
            {
                s = s + args[i] + StringDecoder.Decode(-930666854);
            }

            this.ProcessCommand(s.Trim());
            CurrentId = ObjectId;
            AppSettings.SetCurrentId(CurrentId);
        }
    }

    #endregion

    #region Properties

    public long TotalBytes
    {
        get
        {
            return totalBytes;
        }

        set
        {
            totalBytes = value;
        }
    }

    public bool Cancelled
    {
        get
        {
            return cancelled;
        }

        set
        {
            cancelled = value;
        }
    }

    public CancellationToken Token
    {
        get
        {
            return cancellationToken;
        }

        set
        {
            cancellationToken = value;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Caps the window at maxWidth wide and the monitor's working-area height plus 16, which leaves
    /// room for the +8 heights used by the custom maximize. For example, a working area 1040 high
    /// gives a maximum height of 1056.
    /// </summary>
    private void AdjustResizeLimit()
    {
        // determine maximum browser width
        var screen = Screen.FromControl(this);

        if (maxWidth > 0)
        {
            MaximumSize = new Size(maxWidth, screen.WorkingArea.Height + 16);
        }

        LogFormat(StringDecoder.Decode(-930666862), MaximumSize, screen.DeviceName, screen.WorkingArea.ToString());
    }

    /// <summary>
    /// WM_COPYDATA carries a command and is consumed without reaching base.WndProc. For maximize
    /// and caption double-click, the window toggles between the custom maximized layout and the
    /// saved bounds. WM_MOVING and WM_SIZING edit the proposed rectangle in place.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
        switch (m.Msg)
        {
            case WM_COPYDATA:
                // lParam points to a COPYDATASTRUCT whose data is read as an ANSI string.
                var data = (CopyDataStruct)m.GetLParam(typeof(CopyDataStruct));
                this.ProcessCommand(data.Text);
                return;
        }

        if (m.Msg == WM_SYSCOMMAND)
        {
            if (m.WParam.ToInt32() == SC_MAXIMIZE)
            {
                LogFormat(StringDecoder.Decode(-930666780), m.Msg, m.WParam.ToInt32(), m.WParam.ToInt32() & 0xFFF0);
                // Msg 0 is WM_NULL, which default handling ignores, so Windows performs no
                // maximize of its own.
                m.Msg = 0;
                LogFormat(StringDecoder.Decode(-930668274), this.WindowState);

                // If the custom maximized state is off, enter it; otherwise restore the saved size
                // and location.
                if (!this.IsWindowFixed())
                {
                    this.ForceMaximizeWindow();
                }
                else
                {
                    this.ForceRestoreWindow();
                }
            }
        }

        if (m.Msg == WM_NCLBUTTONDBLCLK)
        {
            LogFormat(StringDecoder.Decode(-930668170), m.Msg, m.WParam.ToInt32());
            m.Msg = 0;
            LogFormat(StringDecoder.Decode(-930668274), this.WindowState);

            if (!this.IsWindowFixed())
            {
                this.ForceMaximizeWindow();
            }
            else
            {
                this.ForceRestoreWindow();
            }
        }

        if (m.Msg == WM_MOVING)
        {
            // lParam points to the proposed window RECT, and whatever is written back becomes the
            // position Windows uses. MaximumSize is refreshed for the monitor under the cursor, so
            // dragging to another monitor applies that monitor's height.
            var windowPos = (Rect)Marshal.PtrToStructure(m.LParam, typeof(Rect));
            var currentMonitor = Screen.FromPoint(Control.MousePosition);

            LogFormat(StringDecoder.Decode(-930668104), windowPos.ToString(), windowPos.Bottom - windowPos.Top, currentMonitor.DeviceName.Substring(11), GetSavedSize(), this.WindowState, GetCursorPosition());
            this.MaximumSize = new Size(maxWidth, currentMonitor.WorkingArea.Height + 16);

            // While fixed, the dragged rectangle takes the saved size. For example, a saved size
            // of 800×640 and a drag to Left 100, Top 0 give Right 900 and Bottom 640; ResizeEnd,
            // which also fires after a move, then clears the flag.
            if (this.IsWindowFixed())
            {
                windowPos.Right = windowPos.Left + GetSavedSize().Width;
                windowPos.Bottom = windowPos.Top + GetSavedSize().Height;
                LogFormat(StringDecoder.Decode(-930668041), windowPos.ToString(), windowPos.Bottom - windowPos.Top);
            }

            Marshal.StructureToPtr(windowPos, m.LParam, true);
        }

        if (m.Msg == WM_SIZING)
        {
            // The WM_SIZING rectangle is only logged and written back unchanged.
            var sizingPos = (Rect)Marshal.PtrToStructure(m.LParam, typeof(Rect));
            LogFormat(StringDecoder.Decode(-930668485), sizingPos.ToString(), sizingPos.Bottom - sizingPos.Top);
            Marshal.StructureToPtr(sizingPos, m.LParam, true);
        }

        base.WndProc(ref m);
    }

    /// <summary>
    /// A command that starts with the exit string closes the application. If the parsed Command
    /// matches the value routed to HandleVersionCheckRequest, that handler runs. Otherwise a page
    /// loads only when there is a ChildId or an ObjectId that differs from CurrentId: with
    /// CurrentId "12", ObjectId "12" alone does nothing, while ObjectId "12" with ChildId "3"
    /// reloads. An unrecognized command nulls all three fields and returns.
    /// </summary>
    private void ProcessCommand(string cmd)
    {
        if (cmd.StartsWith(StringDecoder.Decode(-930668520)))
        {
            Application.Exit();
            return;
        }

        ParseCommandArgument(cmd);
        if (Command != StringDecoder.Decode(-930675139))
        {
            if (ChildId == null)
            {
                if (ObjectId == null || ObjectId == CurrentId)
                {
                    return;
                }
            }
            CurrentId = ObjectId;
            AppSettings.SetCurrentId(CurrentId);
            string url = GetCommandPageUrl();
            // An empty URL leaves the page as it is, although CurrentId has already changed.
            if (url != string.Empty)
            {
                browser.Load(url);
                return;
            }
        }
        else
        {
            HandleVersionCheckRequest(cmd);
        }
    }

    /// <summary>
    /// Runs Invoker action 16 with ObjectId as a long. A null or non-numeric ObjectId throws inside
    /// the try, and the error is shown in a message box. Command is cleared either way, so
    /// BrowserHost_Shown does not repeat the action.
    /// </summary>
    private void HandleVersionCheckRequest(string action)
    {
        try
        {
            Invoker.Invoke(16, new object[] { long.Parse(ObjectId) });
        }
        catch (Exception e)
        {
            MessageBox.Show(e.Message);
        }
        Command = null;
    }

    /// <summary>
    /// Fills Command, ObjectId and ChildId, and as side effects sets the window title and
    /// AppSettings.UseAlternateTag. A three-character prefix is dropped if present (compared
    /// case-insensitively), and a leading string is stripped one character at a time. A trailing
    /// suffix, when present, is removed and turns the alternate tag off.
    /// </summary>
    private void ParseCommandArgument(string args)
    {
        if (args.ToLower().StartsWith(StringDecoder.Decode(-930668529)))
        {
            args = args.Substring(3);
        }

        while (args.StartsWith(StringDecoder.Decode(-930671511)))
        {
            args = args.Substring(1);
        }

        string postArg = StringDecoder.Decode(-930668539);
        if (args.EndsWith(postArg))
        {
            args = args.Substring(0, args.Length - postArg.Length);
            AppSettings.UseAlternateTag = false;
        }
        else
        {
            AppSettings.UseAlternateTag = true;
        }

        // The command test ignores case. Anything unrecognized clears all three fields and leaves
        // the title unchanged.
        if (args.ToUpper().StartsWith(StringDecoder.Decode(-930668435)))
        {
            Command = StringDecoder.Decode(-930674742);
        }
        else if (args.ToUpper().StartsWith(StringDecoder.Decode(-930668443)))
        {
            Command = StringDecoder.Decode(-930675139);
        }
        else
        {
            Command = null;
            ObjectId = null;
            ChildId = null;
            return;
        }

        // The first character is dropped. The rest holds the object number, an optional 'N' plus
        // child number, and an optional 'T' plus title, and the title is cut off first. Example: a
        // remainder of "12N3THello" gives title "Hello", then "12N3" splits into ObjectId "12" and
        // ChildId "3". Numbers pass through int parsing, so "012" becomes "12", and missing or
        // non-numeric parts become null.
        if (args.Length > 1)
        {
            string title = string.Empty; // has priority
            int titleIndex = args.IndexOf('T');
            if (titleIndex >= 0)
            {
                title = args.Substring(titleIndex + 1);
                args = args.Substring(0, titleIndex);
            }
            string[] parts = args.Remove(0, 1).Trim().Split('N');
            string objectPart = parts[0];
            string childPart = (parts.Length > 1) ? parts[1] : null;

            int objectNumber;
            if (int.TryParse(objectPart, out objectNumber))
            {
                ObjectId = objectNumber.ToString().Trim();
            }
            else
            {
                ObjectId = null;
            }

            int childNumber;
            if (int.TryParse(childPart, out childNumber))
            {
                ChildId = childNumber.ToString().Trim();
            }
            else
            {
                ChildId = null;
            }

            // An explicit title wins. Otherwise an ObjectId that differs from the stored current
            // id gets a fixed title. The alternate-tag suffix is then appended, and the result is
            // stored with SetWindowTitle.
            if (!string.IsNullOrEmpty(title))
            {
                this.Text = title;
            }
            else if (ObjectId != null && ObjectId != AppSettings.GetCurrentId())
            {
                this.Text = StringDecoder.Decode(-930668451);
            }

            if (AppSettings.UseAlternateTag)
            {
                this.Text += StringDecoder.Decode(-930668355);
            }

            AppSettings.SetWindowTitle(this.Text);
            return;
        }

        ObjectId = null;
        ChildId = null;
    }

    protected void GetCefSharpContextMenu(Point point)
    {
        var menu = new ContextMenuStrip();
        if (menu.Items.Count > 0)
        {
            menu.Show(point);
            return;
        }

        menu.Dispose();
    }

    /// <summary>
    /// Runs after the constructor and before Shown.
    /// </summary>
    private void BrowserHost_Load(object sender, EventArgs e)
    {
        InitializeWindow();
        RegisterHotKeys();
    }

    /// <summary>
    /// Swallows exceptions so a spinner update never interrupts its caller; ShowBusy calls this and
    /// loadingCircle_Stop on the UI thread.
    /// </summary>
    public void loadingCircle_Start()
    {
        try
        {
            loadingCircle.Enabled = true;
            loadingCircle.Visible = true;
            browser.Cursor = Cursors.AppStarting;
        }
        catch
        {
        }
    }

    public void loadingCircle_Stop()
    {
        try
        {
            loadingCircle.Enabled = false;
            loadingCircle.Visible = false;
            browser.Cursor = Cursors.Default;
        }
        catch
        {
        }
    }

    public void Pump()
    {
        Application.DoEvents();
    }

    /// <summary>
    /// Sizes the window so the client area is 792 plus a scrollbar wide and 620 high, whatever the
    /// borders are. For example, a border width of 16, a scrollbar of 17 and a border height of 39
    /// give 825×659. That size also becomes MinimumSize and maxWidth, so the width is fixed.
    /// </summary>
    private void InitializeWindow()
    {
        LogMessage(StringDecoder.Decode(-930668382));
        int borderWidth = this.Width - ClientSize.Width;
        int borderHeight = this.Height - ClientSize.Height;
        int width = 792 + SystemInformation.VerticalScrollBarWidth + borderWidth;
        int height = 620 + borderHeight;
        Size = new Size(width, height);
        this.MinimumSize = new Size(width, height);
        maxWidth = width;
        CenterToScreen();

        // Creates the extraction folder under the executable's directory if needed, clears the
        // archive cache, then registers this form as reporter and listener for archive and
        // download work.
        ArchiveHelper.SetExtractDirectory(Path.GetDirectoryName(Application.ExecutablePath) + StringDecoder.Decode(-930668290));
        if (!Directory.Exists(ArchiveHelper.ExtractDirectory()))
        {
            Directory.CreateDirectory(ArchiveHelper.ExtractDirectory());
        }

        ArchiveHelper.ClearCache();
        AppSettings.SetVerbose(true);
        ArchiveHelper.SetReporter(this);
        DownloadService.SetReporter(this);
        DownloadService.SetListener(this);

        // The assembly's MinorRevision is written through RegistryStore, then RegistryStore.Load()
        // supplies the locale. GetStartUrl already read the store in the constructor, before this
        // write.
        Version version = Assembly.GetExecutingAssembly().GetName().Version;
        RegistryStore store = new RegistryStore();
        store.Save(version.MinorRevision.ToString());
        AppSettings.SetLocale(store.Load());
        Localizer.SetLanguage(AppSettings.GetLocale());
        cancelLink.Text = Localizer.Localize(StringDecoder.Decode(-930675072));

        LogMessage(StringDecoder.Decode(-930668301));
        LogBounds();
    }

    /// <summary>
    /// Blocks the UI thread in bounded waits while pumping messages: up to 100 × 100 ms for the
    /// browser to initialize, then up to another 100 × 100 ms until no load runs and the first load
    /// has finished. It then stores the start address, sets the cookie and loads the address; a
    /// failure there shows the error page.
    /// </summary>
    private void InitialPage()
    {
        int attempt = 100;
        Application.DoEvents();
        while (!browser.IsBrowserInitialized && 0 < attempt--)
        {
            Thread.Sleep(100);
            Application.DoEvents();
        }

        try
        {
            if (browser.IsLoading || !browserReady)
            {
                int rec = 0;

                while ((browser.IsLoading || !browserReady) && rec < 100)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                    rec++;
                }
            }
        }
        catch (Exception)
        {
        }

        Application.DoEvents();
        try
        {
            DisplayInitialText();
            SetSessionCookie();
            PageReload();
        }
        catch (Exception e)
        {
            browser.LoadHtml(BuildErrorPage(e.Message), StringDecoder.Decode(-930670029));
        }
    }

    /// <summary>
    /// string.Format runs before LogHandler is checked, so a bad format throws even with logging
    /// off.
    /// </summary>
    private static void LogFormat(string format, params object[] args)
    {
        LogMessage(string.Format(format, args));
    }

    private static void LogMessage(string message)
    {
        if (LogHandler != null)
        {
            LogHandler(message);
        }
    }

    public void DisplayInitialText()
    {
        AppSettings.SetPageAddress(GetStartPageUrl(null));
    }

    /// <summary>
    /// Both URL builders reset the navigation flags and debug mode first. This one takes an extra
    /// parameter and serves the start page; GetCommandPageUrl serves commands.
    /// </summary>
    private string GetStartPageUrl(string parameter)
    {
        navigatingForward = false;
        navigatingBack = false;
        AppSettings.SetDebugMode(false);
        return AppSettings.FormatDetailedMessage(Command, ObjectId, ChildId, parameter);
    }

    private string GetCommandPageUrl()
    {
        navigatingForward = false;
        navigatingBack = false;
        AppSettings.SetDebugMode(false);
        return AppSettings.FormatSimpleMessage(Command, ObjectId, ChildId);
    }

    /// <summary>
    /// Loads the stored page address rather than the current URL, and does nothing before the
    /// browser is initialized; RefreshPage reloads what is shown instead.
    /// </summary>
    public void PageReload()
    {
        navigatingBack = false;
        navigatingForward = false;
        if (browser.IsBrowserInitialized)
        {
            browser.Load(AppSettings.GetPageAddress());
        }
    }

    /// <summary>
    /// Aborts the worker thread if one exists, then clears the archive cache.
    /// </summary>
    private void BrowserHost_FormClosing(object sender, FormClosingEventArgs e)
    {
        if (workerThread != null)
        {
            workerThread.Abort();
        }
        CmdConnectionSaveFormData();
    }

    private void CmdConnectionSaveFormData()
    {
        ArchiveHelper.ClearCache();
    }

    public Point GetCursorPosition()
    {
        return Control.MousePosition;
    }

    /// <summary>
    /// Shown follows Load, so maxWidth is set when the limits are applied. InitialPage blocks here
    /// until the browser is ready. If Command still holds the value used by
    /// HandleVersionCheckRequest, action 16 runs and Command is cleared.
    /// </summary>
    private void BrowserHost_Shown(object sender, EventArgs e)
    {
        AdjustResizeLimit();
        RefreshLayout();
        InitialPage();
        AppSettings.SetDebugMode(false);

        if (Command == StringDecoder.Decode(-930675139))
        {
            Invoker.Invoke(16, new object[] { long.Parse(ObjectId) });
            Command = null;
        }
    }

    /// <summary>
    /// browser.LoadHandler is this form, so CefSharp calls these four members, but they do nothing;
    /// load handling happens in the LoadingStateChanged and LoadError event handlers.
    /// </summary>
    public void OnLoadError(IWebBrowser browserControl, LoadErrorEventArgs loadErrorArgs)
    {
    }

    public void OnFrameLoadEnd(IWebBrowser browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
    {
    }

    public void OnFrameLoadStart(IWebBrowser browserControl, FrameLoadStartEventArgs frameLoadStartArgs)
    {
    }

    public void OnLoadingStateChange(IWebBrowser browserControl, LoadingStateChangedEventArgs loadingStateChangedArgs)
    {
    }

    /// <summary>
    /// The HTML is loaded under a fixed URL that AddressChanged skips, so an error page never
    /// replaces the stored address and PageReload returns to the last real page.
    /// </summary>
    internal void LoadErrorPage(string message)
    {
        string html = BuildErrorPage(message);
        browser.LoadHtml(html, StringDecoder.Decode(-930670029));
    }

    /// <summary>
    /// Picks one of two embedded templates by the RegistryStore locale value and replaces a
    /// placeholder with the message wrapped in two fixed strings.
    /// </summary>
    private string BuildErrorPage(string message)
    {
        return (new RegistryStore().Load() == StringDecoder.Decode(-930675098)
                    ? ReadResource(StringDecoder.Decode(-930667748), Encoding.UTF8)
                    : ReadResource(StringDecoder.Decode(-930668344), Encoding.UTF8))
            .Replace(StringDecoder.Decode(-930667659), StringDecoder.Decode(-930667678) + message + StringDecoder.Decode(-930667688));
    }

    /// <summary>
    /// If no resource has this name, the stream is null and the StreamReader constructor throws
    /// ArgumentNullException.
    /// </summary>
    private static string ReadResource(string name, Encoding encoding)
    {
        StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(name), encoding);
        string content = reader.ReadToEnd();
        reader.Close();
        return content;
    }

    internal void ReloadPage()
    {
        PageReload();
    }

    private void BrowserHost_KeyUp(object sender, KeyEventArgs e)
    {
        LogMessage(StringDecoder.Decode(-930667646));
    }

    /// <summary>
    /// Hotkey handler, ignored while a back or forward navigation is pending. Otherwise it pushes
    /// page info into the page and passes the browser and form to NavigationHistory.Update.
    /// </summary>
    private void GoBackCommand()
    {
        if (navigatingBack || navigatingForward)
        {
            return;
        }
        this.InvokeOnUiThreadIfRequired(() => UpdatePageInfo(null));
        NavigationHistory.Update(browser, this);
    }

    internal void GoBack()
    {
        // The flag is set before navigating so the LoadingStateChanged callbacks from this
        // navigation see it.
        navigatingBack = true;
        browser.Back();
    }

    private void GoForwardCommand()
    {
        if (navigatingBack || navigatingForward)
        {
            return;
        }
        this.InvokeOnUiThreadIfRequired(() => UpdatePageInfo(null));
        NavigationHistory.Update(browser, this);
    }

    internal void GoForward()
    {
        navigatingForward = true;
        browser.Forward();
    }

    /// <summary>
    /// The cookie expires ten days from the current local time, and the null callback means
    /// completion is not awaited. InitialPage sets it just before PageReload.
    /// </summary>
    private static void SetSessionCookie()
    {
        Cookie cookie = new Cookie
        {
            Domain = StringDecoder.Decode(-930668675),
            Name = StringDecoder.Decode(-930667536),
            Value = StringDecoder.Decode(-930667552),
            Expires = DateTime.Now.AddDays(10d)
        };
        Cef.GetGlobalCookieManager().SetCookie(StringDecoder.Decode(-930667561), cookie, null);
    }

    /// <summary>
    /// Location is saved only when the size equals the saved size, so positions of the custom
    /// maximized layout are not stored. lastDeviceName starts null and CompareTo(null) is positive,
    /// so the first move counts as a monitor change.
    /// </summary>
    private void BrowserHost_Move(object sender, EventArgs e)
    {
        LogFormat(StringDecoder.Decode(-930667978), this.Width, this.Height, WindowState);
        if (Size.Equals(GetSavedSize()))
        {
            SetSavedLocation(Location);
        }

        string deviceName = Screen.FromControl(this).DeviceName;
        if (deviceName.CompareTo(lastDeviceName) == 0)
        {
            return;
        }

        LogFormat(StringDecoder.Decode(-930668007), this.Width, this.Height, WindowState);
        lastDeviceName = deviceName;
    }

    /// <summary>
    /// Creates the browser docked in panel1 with file-URL access and JavaScript enabled, and
    /// exposes a ScriptObject to page scripts under a fixed name. It also hands this form to
    /// Invoker as synchronizer and host, and to the handlers that take it.
    /// </summary>
    private void SetStyleBrowser(string initialURL)
    {
        browser = new ChromiumWebBrowser(initialURL);

        this.panel1.Controls.Add(browser);

        browser.Dock = DockStyle.Fill;
        var settings = new BrowserSettings();
        settings.FileAccessFromFileUrls = CefState.Enabled;
        settings.UniversalAccessFromFileUrls = CefState.Enabled;
        settings.Javascript = CefState.Enabled;
        settings.TabToLinks = CefState.Disabled;
        browser.BrowserSettings = settings;

        Invoker.SetSynchronizer(this);

        var scriptObject = new SELVIVO3.ScriptObject();
        browser.RegisterJsObject(StringDecoder.Decode(-930667940), scriptObject, null);

        // browser window loading handlers
        browser.AddressChanged += ChromiumWebBrowser_AddressChanged;
        browser.KeyboardHandler = new CustomKeyboardHandler(this);
        browser.RequestHandler = new BrowserRequestHandler(this);
        browser.DownloadHandler = new DownloadHandler(this);
        browser.LoadHandler = this;

        browser.LoadingStateChanged += ChromiumWebBrowser_LoadingStateChanged;
        browser.StatusMessage += ChromiumWebBrowser_StatusMessage;
        browser.TitleChanged += ChromiumWebBrowser_TitleChanged;
        browser.IsBrowserInitializedChanged += ChromiumWebBrowser_IsBrowserInitializedChanged;
        browser.LoadError += ChromiumWebBrowser_LoadError;
        browser.DragHandler = new DragHandler();

        Invoker.SetHost(this);

        browser.MenuHandler = new ContextMenuHandler();
        browser.LifeSpanHandler = new LifeSpanHandler(this);
        browser.InitializeLifetimeService();
    }

    /// <summary>
    /// Aborted loads are ignored; CEF reports them when a navigation is cancelled or replaced. A
    /// lost connection gets a fixed message, and other errors get a prefix plus CEF's error text,
    /// each in one of two variants chosen by locale.
    /// </summary>
    private void ChromiumWebBrowser_LoadError(object sender, LoadErrorEventArgs e)
    {
        if (e.ErrorCode == CefErrorCode.Aborted)
        {
            return;
        }

        if (e.ErrorCode == CefErrorCode.InternetDisconnected)
        {
            if (AppSettings.GetLocale() == StringDecoder.Decode(-930675098))
            {
                this.InvokeOnUiThreadIfRequired(() => LoadErrorPage(StringDecoder.Decode(-930666646)));
                return;
            }

            this.InvokeOnUiThreadIfRequired(() => LoadErrorPage(StringDecoder.Decode(-930666579)));
            return;
        }

        if (AppSettings.GetLocale() == StringDecoder.Decode(-930675098))
        {
            this.InvokeOnUiThreadIfRequired(() => LoadErrorPage(StringDecoder.Decode(-930666610) + e.ErrorText));
            return;
        }

        this.InvokeOnUiThreadIfRequired(() => LoadErrorPage(StringDecoder.Decode(-930666547) + e.ErrorText));
    }

    private void ChromiumWebBrowser_IsBrowserInitializedChanged(object sender, IsBrowserInitializedChangedEventArgs e)
    {
    }

    /// <summary>
    /// Picks one of two start URLs by the RegistryStore locale value.
    /// </summary>
    private static string GetStartUrl()
    {
        string url;
        if (new RegistryStore().Load() == StringDecoder.Decode(-930675098))
        {
            url = StringDecoder.Decode(-930665161);
        }
        else
        {
            url = StringDecoder.Decode(-930665191);
        }
        return url;
    }

    private void ChromiumWebBrowser_StatusMessage(object sender, StatusMessageEventArgs e)
    {
        this.InvokeOnUiThreadIfRequired(() =>
        {
            if (!IsDownloading)
            {
                statusLabel.Text = e.Value;
            }
        });
    }

    /// <summary>
    /// The back and forward buttons follow every state change. When loading stops, OnLoadFinished
    /// runs and only then are the navigation flags cleared.
    /// </summary>
    private void ChromiumWebBrowser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
    {
        SetCanGoBack(e.CanGoBack);
        SetCanGoForward(e.CanGoForward);

        if (!e.IsLoading)
        {
            OnLoadFinished(e);
            navigatingForward = false;
            navigatingBack = false;
            return;
        }

        ShowBusy(e.IsLoading);
    }

    /// <summary>
    /// The first finished load only marks the browser ready and hides headerPanel, keeping the
    /// spinner on for the reload that InitialPage starts next. Later loads keep the spinner on
    /// while busy or downloading; otherwise they stop it and push page info.
    /// </summary>
    private void OnLoadFinished(LoadingStateChangedEventArgs e)
    {
        if (!browserReady)
        {
            ShowBusy(true);
            browserReady = true;
            this.InvokeOnUiThreadIfRequired(() => headerPanel.Visible = false);
            return;
        }

        if (IsBusy || IsDownloading)
        {
            ShowBusy(true);
            return;
        }

        ShowBusy(e.IsLoading);
        this.InvokeOnUiThreadIfRequired(() => UpdatePageInfo(e.Browser));
    }

    /// <summary>
    /// Sends the window title and CurrentId into the page by formatting PageInfo text into a script
    /// template, run asynchronously in the main frame. Single quotes are escaped first, so it's
    /// becomes it\'s. Exceptions from the call are ignored.
    /// </summary>
    internal void UpdatePageInfo(IBrowser target)
    {
        if (navigatingBack || navigatingForward)
        {
            return;
        }

        if (target == null)
        {
            target = browser.GetBrowser();
        }

        PageInfo info = new PageInfo();
        info.SetTitle(this.Text);
        info.SetKey(CurrentId);
        try
        {
            target.MainFrame.ExecuteJavaScriptAsync(string.Format(StringDecoder.Decode(-930665098), info.ToString().Replace("'", "\\'")), StringDecoder.Decode(-930675583), 1);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Counterpart of UpdatePageInfo: text supplied by the page becomes the window title and
    /// CurrentId, and debug mode is turned on.
    /// </summary>
    internal void ApplyPageInfo(string data)
    {
        PageInfo info = PageInfo.Parse(data);
        this.Text = info.GetTitle();
        CurrentId = info.GetKey();
        AppSettings.SetCurrentId(CurrentId);
        AppSettings.SetDebugMode(true);
    }

    /// <summary>
    /// Marks a download in progress and starts a polling task. Its continuation runs on a
    /// thread-pool thread, so UI changes there go through ShowBusy's marshalling.
    /// </summary>
    internal void StartDownloadWait()
    {
        ShowBusy(true);
        IsDownloading = true;
        IsBusy = false;
        Task task = new Task(WaitForDownload);
        task.ContinueWith(OnDownloadAvailable);
        task.Start();
    }

    private void ChromiumWebBrowser_TitleChanged(object sender, TitleChangedEventArgs e)
    {
        this.InvokeOnUiThreadIfRequired(() => UpdatePageInfo(null));
    }

    /// <summary>
    /// The address box always shows the new address. The address is stored for PageReload only if
    /// it starts with none of four prefixes, one of which is the error-page URL.
    /// </summary>
    private void ChromiumWebBrowser_AddressChanged(object sender, AddressChangedEventArgs e)
    {
        this.InvokeOnUiThreadIfRequired(() => addressTextBox.Text = e.Address);

        string address = e.Address;
        if (address.StartsWith(StringDecoder.Decode(-930667060)))
        {
            return;
        }
        if (address.StartsWith(StringDecoder.Decode(-930670029)))
        {
            return;
        }
        if (address.StartsWith(StringDecoder.Decode(-930670059)))
        {
            return;
        }
        if (address.StartsWith(StringDecoder.Decode(-930669976)))
        {
            return;
        }

        AppSettings.SetPageAddress(address);
    }

    private void SetCanGoBack(bool canGoBack)
    {
        this.InvokeOnUiThreadIfRequired(() => backButton.Enabled = canGoBack);
    }

    private void SetCanGoForward(bool canGoForward)
    {
        this.InvokeOnUiThreadIfRequired(() => ApplyCanGoForward(canGoForward));
    }

    public void ShowMessage(string message)
    {
    }

    private void RefreshLayout()
    {
    }

    /// <summary>
    /// The id is the fifth path segment with slashes trimmed: for /a/b/c/d/e, Uri.Segments is "/",
    /// "a/", "b/", "c/", "d/", "e", giving "d". Action 17 runs only for a numeric id, and fewer
    /// than five segments throws at the index.
    /// </summary>
    private void HandleDownload(DownloadItem item)
    {
        ShowBusy(true);
        string fileName = item.SuggestedFileName;
        string url = item.Url;
        Uri uri = new Uri(url);
        string id = uri.Segments[4].Trim('/');
        AppSettings.SetDownloadUrl(url);

        long parsed;
        if (long.TryParse(id, out parsed))
        {
            Invoker.Invoke(17, new object[] { long.Parse(id), fileName, url });
        }
    }

    private void BrowserHost_SizeChanged(object sender, EventArgs e)
    {
        LogMessage(StringDecoder.Decode(-930665151));
    }

    private void BrowserHost_KeyDown(object sender, KeyEventArgs e)
    {
        LogMessage(StringDecoder.Decode(-930665049));
    }

    private void BrowserHost_KeyPress(object sender, KeyPressEventArgs e)
    {
        LogMessage(StringDecoder.Decode(-930665069));
    }

    private void BrowserHost_ClientSizeChanged(object sender, EventArgs e)
    {
        LogMessage(StringDecoder.Decode(-930664964));
        RefreshLayout();
    }

    private void LogBounds()
    {
        LogFormat(StringDecoder.Decode(-930664996), Location.ToString());
        LogFormat(StringDecoder.Decode(-930665013), Size.ToString());
        LogFormat(StringDecoder.Decode(-930665414), this.MinimumSize.ToString());
        LogFormat(StringDecoder.Decode(-930665436), this.MaximumSize.ToString());
        LogFormat(StringDecoder.Decode(-930665458), this.Bounds.ToString());
    }

    private void BrowserHost_LocationChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// F5 reloads. Backspace, and Left with the third flag set, go back; Right with the third flag
    /// set, and Backspace with the second flag set, go forward.
    /// </summary>
    private void RegisterHotKeys()
    {
        CustomKeyboardHandler.AddHotKey(this, RefreshPage, Keys.F5, false, false, false);
        CustomKeyboardHandler.AddHotKey(this, GoBackCommand, Keys.Back, false, false, false);
        CustomKeyboardHandler.AddHotKey(this, GoBackCommand, Keys.Left, false, false, true);
        CustomKeyboardHandler.AddHotKey(this, GoForwardCommand, Keys.Right, false, false, true);
        CustomKeyboardHandler.AddHotKey(this, GoForwardCommand, Keys.Back, false, true, false);
    }

    public void RefreshPage()
    {
        browser.Reload();
    }

    /// <summary>
    /// Expects a source to have been stored through SetCancellationSource before the link is shown.
    /// </summary>
    private void cancelLink_Click(object sender, EventArgs e)
    {
        Cancelled = true;
        GetCancellationSource().Cancel();
    }

    /// <summary>
    /// Any manual move or resize ends the custom maximized state. A native Maximized state is
    /// replaced by MaximizeToWorkingArea, so the width stays maxWidth.
    /// </summary>
    private void BrowserHost_ResizeEnd(object sender, EventArgs e)
    {
        LogFormat(StringDecoder.Decode(-930665345), Size.ToString(), WindowState);
        this.AdjustResizeLimit();
        if (IsWindowFixed())
        {
            SetWindowFixed(false);
        }

        if (WindowState == FormWindowState.Maximized)
        {
            MaximizeToWorkingArea();
        }
    }

    internal Size GetSavedSize()
    {
        return savedSize;
    }

    internal void SetSavedSize(Size size)
    {
        LogFormat(StringDecoder.Decode(-930665386), savedSize.Width, savedSize.Height, size.Width, size.Height);
        savedSize = size;
    }

    internal Point GetSavedLocation()
    {
        return savedLocation;
    }

    internal void SetSavedLocation(Point location)
    {
        LogFormat(StringDecoder.Decode(-930665299), savedLocation.X, savedLocation.Y, location.X, location.Y);
        savedLocation = location;
    }

    internal bool IsWindowFixed()
    {
        return windowFixed;
    }

    internal void SetWindowFixed(bool value)
    {
        LogFormat(StringDecoder.Decode(-930665220), windowFixed, value);
        windowFixed = value;
    }

    /// <summary>
    /// Leaves a native Maximized state first so the bounds can be set. It saves the current bounds,
    /// then takes the working area's top and its height plus 8 at width maxWidth, keeping Left. For
    /// example, a working area at top 0 and 1040 high gives Top 0 and Height 1048.
    /// </summary>
    private void ForceMaximizeWindow()
    {
        if (WindowState == FormWindowState.Maximized)
        {
            WindowState = FormWindowState.Normal;
        }

        SetSavedSize(Size);
        SetSavedLocation(Location);
        this.Height = Screen.GetWorkingArea(this).Height + 8;
        this.Width = maxWidth;
        this.Top = Screen.GetWorkingArea(this).Top;
        LogFormat(StringDecoder.Decode(-930664580), GetSavedSize(), Size);
        SetWindowFixed(true);
    }

    /// <summary>
    /// Like ForceMaximizeWindow, but it keeps the previously saved location and moves the left edge
    /// 8 pixels left of the working area.
    /// </summary>
    private void MaximizeToWorkingArea()
    {
        if (WindowState == FormWindowState.Maximized)
        {
            WindowState = FormWindowState.Normal;
        }

        SetSavedSize(Size);
        this.Top = Screen.GetWorkingArea(this).Top;
        this.Left = Screen.GetWorkingArea(this).Left - 8;
        this.Height = Screen.GetWorkingArea(this).Height + 8;
        this.Width = maxWidth;
        LogFormat(StringDecoder.Decode(-930664518), GetSavedSize(), Size);
        SetWindowFixed(true);
    }

    /// <summary>
    /// Restores the saved bounds, clamped so the window starts no further left or higher than the
    /// current working area. For example, a saved X of -20 on a working area at X 0 gives Left 0.
    /// </summary>
    private void ForceRestoreWindow()
    {
        if (IsWindowFixed())
        {
            LogMessage(StringDecoder.Decode(-930664450));
            Size = new Size(GetSavedSize().Width, GetSavedSize().Height);
            this.Left = Math.Max(GetSavedLocation().X, Screen.GetWorkingArea(this).X);
            this.Top = Math.Max(GetSavedLocation().Y, Screen.GetWorkingArea(this).Y);
            SetWindowFixed(false);
        }
    }

    /// <summary>
    /// Forces the width to the larger of MaximumSize.Width and MinimumSize.Width. When the window
    /// is right of the working area's left edge, it shifts by the surplus so the right edge stays
    /// put: Width 900, maximum 825 and Left 300 give Left 375, right edge 1200 both times. Setting
    /// Width raises Resize again with a surplus of 0.
    /// </summary>
    private void BrowserHost_Resize(object sender, EventArgs e)
    {
        LogMessage(StringDecoder.Decode(-930664491));
        int offset = this.Width - this.MaximumSize.Width;
        if (this.Left > Screen.GetWorkingArea(this).X)
        {
            this.Left += offset;
        }

        this.Width = Math.Max(this.MaximumSize.Width, this.MinimumSize.Width);
    }

    private void BrowserHost_ResizeBegin(object sender, EventArgs e)
    {
        LogMessage(StringDecoder.Decode(-930664940));
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// A ToolStripContainer fills the form, with the toolbar on top, the status text, progress bar
    /// and cancel link at the bottom, and the spinner plus panel1 in the content area. panel1 holds
    /// headerPanel and later the browser. The form's event handlers are wired here too.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(BrowserHost));
        this.toolStripContainer = new ToolStripContainer();
        this.statusStrip = new StatusStrip();
        this.statusLabel = new ToolStripStatusLabel();
        this.progressBar = new ToolStripProgressBar();
        this.cancelLink = new ToolStripStatusLabel();
        this.loadingCircle = new PictureBox();
        this.panel1 = new Panel();
        this.headerPanel = new Panel();
        this.toolStrip = new ToolStrip();
        this.backButton = new ToolStripButton();
        this.forwardButton = new ToolStripButton();
        this.toolButton3 = new ToolStripButton();
        this.toolButton4 = new ToolStripButton();
        this.toolButton5 = new ToolStripButton();
        this.toolButton6 = new ToolStripButton();
        this.toolButton7 = new ToolStripButton();
        this.toolLabel = new ToolStripLabel();
        this.toolButton8 = new ToolStripButton();
        this.addressTextBox = new ToolStripTextBox();
        this.backgroundWorker = new BackgroundWorker();
        this.toolStripContainer.BottomToolStripPanel.SuspendLayout();
        this.toolStripContainer.ContentPanel.SuspendLayout();
        this.toolStripContainer.TopToolStripPanel.SuspendLayout();
        this.toolStripContainer.SuspendLayout();
        this.statusStrip.SuspendLayout();
        ((ISupportInitialize)this.loadingCircle).BeginInit();
        this.panel1.SuspendLayout();
        this.toolStrip.SuspendLayout();
        this.SuspendLayout();
        // 
        // toolStripContainer
        // 
        this.toolStripContainer.BottomToolStripPanel.Controls.Add(this.statusStrip);
        this.toolStripContainer.ContentPanel.Controls.Add(this.loadingCircle);
        this.toolStripContainer.ContentPanel.Controls.Add(this.panel1);
        this.toolStripContainer.ContentPanel.Size = new Size(788, 333);
        this.toolStripContainer.Dock = DockStyle.Fill;
        this.toolStripContainer.Location = new Point(0, 0);
        this.toolStripContainer.Name = StringDecoder.Decode(-930664838);
        this.toolStripContainer.Size = new Size(788, 380);
        this.toolStripContainer.TabIndex = 0;
        this.toolStripContainer.Text = StringDecoder.Decode(-930664838);
        this.toolStripContainer.TopToolStripPanel.Controls.Add(this.toolStrip);
        // 
        // statusStrip
        // 
        this.statusStrip.Dock = DockStyle.None;
        this.statusStrip.Items.AddRange(new ToolStripItem[] { this.statusLabel, this.progressBar, this.cancelLink });
        this.statusStrip.Location = new Point(0, 0);
        this.statusStrip.Name = StringDecoder.Decode(-930664864);
        this.statusStrip.Size = new Size(788, 22);
        this.statusStrip.TabIndex = 0;
        // 
        // statusLabel
        // 
        this.statusLabel.Name = StringDecoder.Decode(-930664881);
        this.statusLabel.Size = new Size(73, 17);
        this.statusLabel.Text = StringDecoder.Decode(-930664881);
        // 
        // progressBar
        // 
        this.progressBar.Name = StringDecoder.Decode(-930664774);
        this.progressBar.Size = new Size(100, 16);
        this.progressBar.Visible = false;
        // 
        // cancelLink
        // 
        this.cancelLink.IsLink = true;
        this.cancelLink.Name = StringDecoder.Decode(-930664795);
        this.cancelLink.Size = new Size(41, 17);
        this.cancelLink.Text = StringDecoder.Decode(-930664818);
        this.cancelLink.Visible = false;
        this.cancelLink.Click += new EventHandler(this.cancelLink_Click);
        // 
        // loadingCircle
        // 
        this.loadingCircle.Enabled = false;
        this.loadingCircle.ErrorImage = ImageResources.GetBitmap();
        this.loadingCircle.Image = ImageResources.GetBitmap();
        this.loadingCircle.InitialImage = ImageResources.GetBitmap();
        this.loadingCircle.Location = new Point(15, 10);
        this.loadingCircle.Margin = new Padding(0);
        this.loadingCircle.Name = StringDecoder.Decode(-930664829);
        this.loadingCircle.Size = new Size(16, 16);
        this.loadingCircle.SizeMode = PictureBoxSizeMode.AutoSize;
        this.loadingCircle.TabIndex = 0;
        this.loadingCircle.TabStop = false;
        this.loadingCircle.Visible = false;
        // 
        // panel1
        // 
        this.panel1.BackColor = Color.White;
        this.panel1.Controls.Add(this.headerPanel);
        this.panel1.Dock = DockStyle.Fill;
        this.panel1.Location = new Point(0, 0);
        this.panel1.Name = StringDecoder.Decode(-930664724);
        this.panel1.Size = new Size(788, 333);
        this.panel1.TabIndex = 1;
        // 
        // headerPanel
        // 
        this.headerPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.headerPanel.BackColor = Color.FromArgb(91, 91, 91);
        this.headerPanel.Location = new Point(0, 0);
        this.headerPanel.Name = StringDecoder.Decode(-930664740);
        this.headerPanel.Size = new Size(788, 34);
        this.headerPanel.TabIndex = 0;
        // 
        // toolStrip
        // 
        this.toolStrip.AutoSize = false;
        this.toolStrip.Dock = DockStyle.None;
        this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
        this.toolStrip.Items.AddRange(new ToolStripItem[] { this.backButton, this.forwardButton, this.toolButton3, this.toolButton4, this.toolButton5, this.toolButton6, this.toolButton7, this.toolLabel, this.toolButton8, this.addressTextBox });
        this.toolStrip.Location = new Point(3, 0);
        this.toolStrip.Name = StringDecoder.Decode(-930664758);
        this.toolStrip.Size = new Size(147, 25);
        this.toolStrip.TabIndex = 4;
        this.toolStrip.Text = StringDecoder.Decode(-930664758);
        // 
        // backButton
        // 
        this.backButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.backButton.Image = (Image)resources.GetObject(StringDecoder.Decode(-930666181));
        this.backButton.ImageTransparentColor = Color.Magenta;
        this.backButton.Name = StringDecoder.Decode(-930666200);
        this.backButton.Size = new Size(23, 22);
        this.backButton.Text = StringDecoder.Decode(-930666209);
        // 
        // forwardButton
        // 
        this.forwardButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.forwardButton.Image = (Image)resources.GetObject(StringDecoder.Decode(-930666222));
        this.forwardButton.ImageTransparentColor = Color.Magenta;
        this.forwardButton.Name = StringDecoder.Decode(-930666114);
        this.forwardButton.Size = new Size(23, 22);
        this.forwardButton.Text = StringDecoder.Decode(-930666128);
        // 
        // toolButton3
        // 
        this.toolButton3.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.toolButton3.Image = (Image)resources.GetObject(StringDecoder.Decode(-930666142));
        this.toolButton3.ImageScaling = ToolStripItemImageScaling.None;
        this.toolButton3.ImageTransparentColor = Color.Magenta;
        this.toolButton3.Name = StringDecoder.Decode(-930666162);
        this.toolButton3.Size = new Size(23, 22);
        this.toolButton3.Text = StringDecoder.Decode(-930666176);
        // 
        // toolButton4
        // 
        this.toolButton4.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.toolButton4.Image = (Image)resources.GetObject(StringDecoder.Decode(-930666062));
        this.toolButton4.ImageTransparentColor = Color.Magenta;
        this.toolButton4.Name = StringDecoder.Decode(-930666077);
        this.toolButton4.Size = new Size(23, 22);
        this.toolButton4.Text = StringDecoder.Decode(-930666090);
        // 
        // toolButton5
        // 
        this.toolButton5.DisplayStyle = ToolStripItemDisplayStyle.Text;
        this.toolButton5.Image = (Image)resources.GetObject(StringDecoder.Decode(-930666099));
        this.toolButton5.ImageTransparentColor = Color.Magenta;
        this.toolButton5.Name = StringDecoder.Decode(-930666002);
        this.toolButton5.Size = new Size(28, 22);
        this.toolButton5.Text = StringDecoder.Decode(-930666023);
        // 
        // toolButton6
        // 
        this.toolButton6.DisplayStyle = ToolStripItemDisplayStyle.Text;
        this.toolButton6.Image = (Image)resources.GetObject(StringDecoder.Decode(-930666034));
        this.toolButton6.ImageTransparentColor = Color.Magenta;
        this.toolButton6.Name = StringDecoder.Decode(-930666433);
        this.toolButton6.Size = new Size(31, 19);
        this.toolButton6.Text = StringDecoder.Decode(-930666446);
        // 
        // toolButton7
        // 
        this.toolButton7.BackgroundImageLayout = ImageLayout.Center;
        this.toolButton7.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.toolButton7.Image = (Image)resources.GetObject(StringDecoder.Decode(-930666456));
        this.toolButton7.ImageTransparentColor = Color.Magenta;
        this.toolButton7.Name = StringDecoder.Decode(-930666471);
        this.toolButton7.Size = new Size(23, 20);
        this.toolButton7.Text = StringDecoder.Decode(-930666484);
        // 
        // toolLabel
        // 
        this.toolLabel.Name = StringDecoder.Decode(-930666493);
        this.toolLabel.Size = new Size(31, 15);
        this.toolLabel.Text = StringDecoder.Decode(-930666382);
        // 
        // toolButton8
        // 
        this.toolButton8.Alignment = ToolStripItemAlignment.Right;
        this.toolButton8.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.toolButton8.Image = (Image)resources.GetObject(StringDecoder.Decode(-930666391));
        this.toolButton8.ImageTransparentColor = Color.Magenta;
        this.toolButton8.Name = StringDecoder.Decode(-930666408);
        this.toolButton8.Size = new Size(23, 20);
        this.toolButton8.Text = StringDecoder.Decode(-930666023);
        // 
        // addressTextBox
        // 
        this.addressTextBox.AutoSize = false;
        this.addressTextBox.Name = StringDecoder.Decode(-930671501);
        this.addressTextBox.Size = new Size(100, 25);
        // 
        // BrowserHost
        // 
        this.AutoScaleMode = AutoScaleMode.None;
        this.ClientSize = new Size(788, 380);
        this.Controls.Add(this.toolStripContainer);
        this.Icon = (Icon)resources.GetObject(StringDecoder.Decode(-930675426));
        this.Name = StringDecoder.Decode(-930666415);
        this.Text = StringDecoder.Decode(-930666415);
        this.FormClosing += new FormClosingEventHandler(this.BrowserHost_FormClosing);
        this.Load += new EventHandler(this.BrowserHost_Load);
        this.Shown += new EventHandler(this.BrowserHost_Shown);
        this.ResizeBegin += new EventHandler(this.BrowserHost_ResizeBegin);
        this.ResizeEnd += new EventHandler(this.BrowserHost_ResizeEnd);
        this.ClientSizeChanged += new EventHandler(this.BrowserHost_ClientSizeChanged);
        this.LocationChanged += new EventHandler(this.BrowserHost_LocationChanged);
        this.SizeChanged += new EventHandler(this.BrowserHost_SizeChanged);
        this.KeyDown += new KeyEventHandler(this.BrowserHost_KeyDown);
        this.KeyPress += new KeyPressEventHandler(this.BrowserHost_KeyPress);
        this.KeyUp += new KeyEventHandler(this.BrowserHost_KeyUp);
        this.Move += new EventHandler(this.BrowserHost_Move);
        this.Resize += new EventHandler(this.BrowserHost_Resize);
        this.toolStripContainer.BottomToolStripPanel.ResumeLayout(false);
        this.toolStripContainer.BottomToolStripPanel.PerformLayout();
        this.toolStripContainer.ContentPanel.ResumeLayout(false);
        this.toolStripContainer.ContentPanel.PerformLayout();
        this.toolStripContainer.TopToolStripPanel.ResumeLayout(false);
        this.toolStripContainer.ResumeLayout(false);
        this.toolStripContainer.PerformLayout();
        this.statusStrip.ResumeLayout(false);
        this.statusStrip.PerformLayout();
        ((ISupportInitialize)this.loadingCircle).EndInit();
        this.panel1.ResumeLayout(false);
        this.toolStrip.ResumeLayout(false);
        this.toolStrip.PerformLayout();
        this.ResumeLayout(false);
    }

    internal CancellationTokenSource GetCancellationSource()
    {
        return cancellationSource;
    }

    internal void SetCancellationSource(CancellationTokenSource source)
    {
        cancellationSource = source;
    }

    public void SetWaiting(bool waiting)
    {
        ShowBusy(waiting);
    }

    /// <summary>
    /// Callable from any thread; the spinner change is marshalled to the UI thread, as are the
    /// reporting methods below.
    /// </summary>
    public void ShowBusy(bool busy)
    {
        if (busy)
        {
            this.InvokeOnUiThreadIfRequired(() => loadingCircle_Start());
            return;
        }

        this.InvokeOnUiThreadIfRequired(() => loadingCircle_Stop());
    }

    public void ShowText(string text)
    {
        this.InvokeOnUiThreadIfRequired(() => ApplyText(text));
    }

    public void ReportStatus(string text)
    {
        this.InvokeOnUiThreadIfRequired(() => ApplyStatus(text));
    }

    public void SetProgressVisible(bool visible)
    {
        this.InvokeOnUiThreadIfRequired(() => ApplyProgressVisible(visible));
    }

    public void SetCancelVisible(bool visible)
    {
        this.InvokeOnUiThreadIfRequired(() => ApplyCancelVisible(visible));
    }

    public void SetStatusVisible(bool visible)
    {
        this.InvokeOnUiThreadIfRequired(() => ApplyStatusVisible(visible));
    }

    public void SetProgress(int value)
    {
        this.InvokeOnUiThreadIfRequired(() => progressBar.Value = value);
    }

    /// <summary>
    /// The question is localized on the calling thread. The dialog runs on the UI thread, centred
    /// over the form, and the form is TopMost until it closes. With confirm false, the file opens
    /// with its associated program without asking, and a failure is shown with the path and error
    /// message.
    /// </summary>
    public void OpenFile(string path, bool confirm)
    {
        string question = Localizer.Localize(StringDecoder.Decode(-930676074));
        this.InvokeOnUiThreadIfRequired(() =>
        {
            using (new MessageBoxCenterer(this))
            {
                this.TopMost = true;
                if (!confirm || MessageBox.Show(question, string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    try
                    {
                        Process.Start(path);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(string.Format(Localizer.Localize(StringDecoder.Decode(-930673351)) + StringDecoder.Decode(-930671440), path, ex.Message));
                    }
                }
                this.TopMost = false;
            }
        });
    }

    /// <summary>
    /// Has no timeout: it polls every 100 ms, holding SyncRoot only for the check, until
    /// PendingDownload is set.
    /// </summary>
    private void WaitForDownload()
    {
        while (true)
        {
            lock (SyncRoot)
            {
                if (PendingDownload != null)
                {
                    break;
                }
            }
            Thread.Sleep(100);
        }
    }

    /// <summary>
    /// Runs once WaitForDownload has seen PendingDownload. It records the download's size, handles
    /// it, clears the slot under SyncRoot for the next one and stops the spinner.
    /// </summary>
    private void OnDownloadAvailable(Task task)
    {
        TotalBytes = PendingDownload.TotalBytes;
        this.HandleDownload(PendingDownload);
        lock (SyncRoot)
        {
            PendingDownload = null;
        }
        ShowBusy(false);
    }

    #endregion

    #region Nested Types

    /// <summary>
    /// Same layout as the Win32 RECT in WM_MOVING and WM_SIZING: four ints in left, top, right,
    /// bottom order, so the field order must stay.
    /// </summary>
    private struct Rect
    {
        public int Left;

        public int Top;

        public int Right;

        public int Bottom;

        public override string ToString()
        {
            return string.Format(StringDecoder.Decode(-930666965), new object[] { Left, Top, Right, Bottom });
        }
    }

    /// <summary>
    /// Mirrors Win32 COPYDATASTRUCT (dwData, cbData, lpData). Text is marshalled from lpData as an
    /// ANSI string.
    /// </summary>
    public struct CopyDataStruct
    {
        public IntPtr Data;

        public int Length;

        [MarshalAs(UnmanagedType.LPStr)]
        public string Text;
    }

    #endregion
}
