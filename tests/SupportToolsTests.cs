using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CefSharp;
using Xunit;

/// <summary>Support Tools' window, started as Main starts it, on a thread of its own.</summary>
public sealed class HostFixture : IDisposable
{
    public BrowserHost Host;
    public readonly List<string> Addresses = new List<string>();
    private readonly Thread thread;

    public HostFixture()
    {
        // Mono completes the download's reads on pool threads while the window's download holds two.
        ThreadPool.SetMinThreads(16, 16);
        thread = Start(this);
    }

    public static Thread Start(HostFixture fixture)
    {
        Thread thread = new Thread(() =>
        {
            BrowserHost host = new BrowserHost();
            host.browser.AddressChanged += (sender, e) => { lock (fixture.Addresses) fixture.Addresses.Add(e.Address); };
            fixture.Host = host;
            Application.Run(host);
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.IsBackground = true;
        thread.Start();
        Assert.True(Wait(() => fixture.Host != null && fixture.Host.IsHandleCreated && fixture.Run(() => fixture.Host.browser.IsBrowserInitialized && !fixture.Host.browser.IsLoading && fixture.Host.Visible)));
        Thread.Sleep(500);
        return thread;
    }

    public static bool Wait(Func<bool> condition)
    {
        for (int i = 0; i < 300 && !condition(); i++)
            Thread.Sleep(50);
        return condition();
    }

    public T Run<T>(Func<T> action)
    {
        return (T)Host.Invoke(action);
    }

    public void Run(Action action)
    {
        Host.Invoke(action);
    }

    /// <summary>A message to the window, as Windows sends it.</summary>
    public void Send(int msg, IntPtr wParam, IntPtr lParam)
    {
        Run(() =>
        {
            object[] args = { Message.Create(Host.Handle, msg, wParam, lParam) };
            typeof(BrowserHost).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Host, args);
        });
    }

    public void SendCommand(string command)
    {
        IntPtr data = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(BrowserHost.CopyDataStruct)));
        Marshal.StructureToPtr(new BrowserHost.CopyDataStruct { Text = command }, data, false);
        Send(74, IntPtr.Zero, data);
    }

    public void Dispose()
    {
        if (!Host.IsDisposed)
            Host.BeginInvoke(new Action(Host.Close));
        thread.Join(5000);
    }
}

public partial class SupportToolsTests : IClassFixture<HostFixture>
{
    private readonly HostFixture fixture;
    private readonly BrowserHost host;

    public SupportToolsTests(HostFixture fixture)
    {
        this.fixture = fixture;
        host = fixture.Host;
    }

    private string Address()
    {
        return fixture.Run(() => host.browser.Address);
    }

    private static string Page(string title)
    {
        return "<html><title>" + title + "</title></html>";
    }

    [Fact]
    public void TheWindowOpensOnTheStartPageSizedWithTheSessionCookie()
    {
        // The start address is hidden, so the stand-in browser cannot load it and shows the error page.
        Assert.Equal("-930665191", fixture.Addresses[0]);
        Assert.Equal("-930670029", fixture.Addresses[1]);
        Size size = fixture.Run(() => host.Size);
        Assert.Equal(size, fixture.Run(() => host.MinimumSize));
        Assert.Equal(size.Width, fixture.Run(() => host.MaximumSize.Width));
        Assert.Equal(792 + SystemInformation.VerticalScrollBarWidth, fixture.Run(() => host.ClientSize.Width));
        Dictionary<string, CefSharp.Cookie> cookies = CookieHelper.GetCookies(null);
        Assert.Equal("-930667552", cookies["-930667536"].Value);
    }

    [Fact]
    public void APageCommandLoadsTheObjectsPageAndSetsTheTitle()
    {
        fixture.SendCommand("-930668435N7TReport");
        Assert.Equal("Report-930668355", fixture.Run(() => host.Text));
        Assert.Equal("930668435", host.CurrentId);
        Assert.Contains("-930674849-930674728-930674797-930674711", fixture.Addresses);
    }

    [Fact]
    public void TheOtherCommandOffersTheObjectsTasks()
    {
        string[] tasks = null;
        fixture.Run(() => Ui.WhenShown<MainForm>(form => { tasks = form.PageList.Items.Cast<object>().Select(t => t.GetType().Name).ToArray(); form.Close(); }));
        fixture.SendCommand("-930668443");
        Assert.Equal(new[] { "DownloadAndOpenCommand", "SaveAsCommand", "OpenUrlCommand" }, tasks);
    }

    [Fact]
    public void TheCommandLineFieldsGiveObjectChildAndTitle()
    {
        MethodInfo parse = typeof(BrowserHost).GetMethod("ParseCommandArgument", BindingFlags.Instance | BindingFlags.NonPublic);
        fixture.Run(() => parse.Invoke(host, new object[] { "-930668435N12TTitle N" }));
        Assert.Equal(new[] { "930668435", "12", "Title N-930668355" }, new[] { host.ObjectId, host.ChildId, fixture.Run(() => host.Text) });
        fixture.Run(() => parse.Invoke(host, new object[] { "-930668435Nx-930668539" }));
        Assert.Equal(new[] { "930668435", null }, new[] { host.ObjectId, host.ChildId });
        Assert.False(AppSettings.UseAlternateTag);
        fixture.Run(() => parse.Invoke(host, new object[] { "other" }));
        Assert.Null(host.ObjectId);
    }

    [Fact]
    public void KeysMoveThroughTheHistoryAndALoadErrorShowsTheErrorPage()
    {
        using (LocalServer server = new LocalServer(context => { byte[] page = Encoding.UTF8.GetBytes(Page(context.Request.RawUrl)); context.Response.OutputStream.Write(page, 0, page.Length); }))
        {
            fixture.Run(() => host.browser.Load(server.Url + "a"));
            fixture.Run(() => host.browser.Load(server.Url + "b"));
            fixture.Run(() => host.browser.SendKey(Keys.Back));
            Assert.Equal(server.Url + "a", Address());
            fixture.Run(() => host.browser.SendKey(Keys.Shift | Keys.Back));
            Assert.Equal(server.Url + "b", Address());
            fixture.Run(() => host.browser.SendKey(Keys.Alt | Keys.Left));
            Assert.Equal(server.Url + "a", Address());
            fixture.Run(() => host.browser.SendKey(Keys.Alt | Keys.Right));
            Assert.Equal(server.Url + "b", Address());
            int asked = server.Requests.Count;
            fixture.Run(() => host.browser.SendKey(Keys.F5));
            Assert.Equal(asked + 1, server.Requests.Count);

            server.Dispose();
            fixture.Run(() => host.browser.Load(server.Url + "c"));
            Assert.True(FixtureWait(() => Address() == "-930670029"));
            Assert.Contains("-930667678-930666547", fixture.Run(() => host.browser.Content));
        }
    }

    private static bool FixtureWait(Func<bool> condition)
    {
        return HostFixture.Wait(condition);
    }

    private sealed class MenuModel : IMenuModel
    {
        public int Count { get; private set; } = 3;
        public bool Clear() { Count = 0; return true; }
    }

    [Fact]
    public void PopupsOpenInTheWindowThePageSetsItsInfoAndTheContextMenuIsCleared()
    {
        MenuModel menu = new MenuModel();
        host.browser.MenuHandler.OnBeforeContextMenu(host.browser, host.browser, host.browser, null, menu);
        Assert.Equal(0, menu.Count);
        fixture.Run(() => host.browser.OpenPopup("about:popup"));
        Assert.True(FixtureWait(() => fixture.Addresses.Contains("about:popup")));
        new SELVIVO3.ScriptObject().ApplyPageInfo("77|Drawing");
        Assert.True(FixtureWait(() => fixture.Run(() => host.Text) == "Drawing"));
        Assert.Equal("77", host.CurrentId);
    }

    [Fact]
    public void PageInfoReadsBackWhatItWrites()
    {
        PageInfo info = new PageInfo();
        info.SetKey("12");
        info.SetTitle("a|b");
        PageInfo read = PageInfo.Parse(info.ToString());
        Assert.Equal(new[] { "12", "a|b" }, new[] { read.GetKey(), read.GetTitle() });
        Assert.Null(PageInfo.Parse(new PageInfo().ToString()).GetKey());
    }

    [Fact]
    public void AHotKeyRunsOnlyWithItsModifiers()
    {
        int runs = 0;
        using (Form form = new Form())
        {
            CustomKeyboardHandler.AddHotKey(form, () => runs++, Keys.F7, true, false, false);
            CustomKeyboardHandler handler = new CustomKeyboardHandler(null);
            bool shortcut = false;
            handler.OnPreKeyEvent(null, null, KeyType.RawKeyDown, (int)Keys.F7, 0, CefEventFlags.ControlDown, false, ref shortcut);
            handler.OnPreKeyEvent(null, null, KeyType.RawKeyDown, (int)Keys.F7, 0, CefEventFlags.None, false, ref shortcut);
            handler.OnPreKeyEvent(null, null, KeyType.KeyUp, (int)Keys.F7, 0, CefEventFlags.ControlDown, false, ref shortcut);
        }
        Assert.Equal(1, runs);
    }

    [Fact]
    public void MaximizeTakesTheWorkingAreasHeightAndRestoreGivesTheSizeBack()
    {
        Size before = fixture.Run(() => host.Size);
        fixture.Send(274, new IntPtr(61488), IntPtr.Zero);
        Rectangle area = fixture.Run(() => Screen.GetWorkingArea(host));
        Assert.Equal(new Size(before.Width, area.Height + 8), fixture.Run(() => host.Size));
        Assert.True(host.IsWindowFixed());
        fixture.Send(163, IntPtr.Zero, IntPtr.Zero);
        Assert.Equal(before, fixture.Run(() => host.Size));
        Assert.False(host.IsWindowFixed());
    }

    [Fact]
    public void TheFormatsFollowTheirBranches()
    {
        AppSettings.SetLocale("L");
        AppSettings.SetPageAddress("log");
        Assert.Equal("log", AppSettings.FormatSimpleMessage("-930674742", null, null));
        Assert.Equal("-930674849-930674728-930674797-930674711", AppSettings.FormatSimpleMessage("x", "1", "2"));
        Assert.Equal("-930675473-930674797-930674711", AppSettings.FormatSimpleMessage("-930674742", "1", null));
        Assert.Equal(string.Empty, AppSettings.FormatSimpleMessage("x", "1", null));
        Assert.Equal("-930675583", AppSettings.FormatDetailedMessage("-930675139", "1", null, "v"));
        Assert.Equal(string.Empty, AppSettings.FormatDetailedMessage("x", "1", null, "v"));
        AppSettings.UseAlternateTag = false;
        Assert.Equal("-930674797-930674728-930674699", AppSettings.BuildDefaultTag());
        AppSettings.UseAlternateTag = true;
        AppSettings.SetCurrentId("-930675180");
        Assert.Equal("-930675180-930675191", AppSettings.ResolveCurrentId());
    }
}

public class ExitTests
{
    [Fact]
    public void TheExitCommandClosesTheWindow()
    {
        HostFixture fixture = new HostFixture();
        Thread closed = new Thread(() => fixture.SendCommand("-930668520"));
        closed.Start();
        Assert.True(HostFixture.Wait(() => fixture.Host.IsDisposed));
        // Its hotkeys go with it, as they do when the program ends.
        System.Collections.IList hotKeys = (System.Collections.IList)typeof(CustomKeyboardHandler).GetField("hotKeys", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        for (int i = hotKeys.Count - 1; i >= 0; i--)
            if (Ui.Field<Form>(hotKeys[i], "Form") == fixture.Host)
                hotKeys.RemoveAt(i);
    }
}
