using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public partial class SupportToolsTests
{
    /// <summary>Sends the file with its name under the header the download reads, whose name is hidden.</summary>
    private static LocalServer FileServer(byte[] body, int delay)
    {
        return new LocalServer(context =>
        {
            context.Response.AddHeader("-930670771", "attachment; filename=\"report.txt\"");
            context.Response.ContentLength64 = body.Length;
            for (int i = 0; i < body.Length; i += 1024)
            {
                context.Response.OutputStream.Write(body, i, Math.Min(1024, body.Length - i));
                Thread.Sleep(delay);
            }
        });
    }

    /// <summary>Hands the download to the window's DownloadHandler as the browser does, and chooses the task.</summary>
    private void Download(string url, long size, int task)
    {
        fixture.Run(() => Ui.WhenShown<MainForm>(form => { form.PageList.SelectedIndex = task; form.DialogResult = DialogResult.OK; }));
        ((CefSharp.IDownloadHandler)host.browser.DownloadHandler).OnBeforeDownload(host.browser, host.browser, new CefSharp.DownloadItem { Url = url, SuggestedFileName = "file", TotalBytes = size }, null);
    }

    [Fact]
    public void ABrowserDownloadComesDownWithItsProgressAndOpens()
    {
        byte[] body = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
        List<bool> shown = new List<bool>();
        ToolStrip status = Ui.Field<ToolStrip>(host, "statusStrip");
        fixture.Run(() => status.VisibleChanged += (sender, e) => shown.Add(status.Visible));
        using (LocalServer server = FileServer(body, 0))
        {
            // Where no program opens the file, the window says so: that box is closed.
            fixture.Run(() => Ui.WhenShown<Form>(box => box.Close(), box => !box.InvokeRequired && !(box is BrowserHost) && !(box is MainForm)));
            Download(server.Url + "a/b/c/123/file", body.Length, 0);
            string opened = Path.Combine(ArchiveHelper.ExtractDirectory(), "report.txt");
            Assert.True(HostFixture.Wait(() => { try { return File.ReadAllBytes(opened).SequenceEqual(body); } catch (IOException) { return false; } }));
            Assert.True(HostFixture.Wait(() => shown.Count == 2));
            Assert.Equal(new[] { true, false }, shown);
            Assert.Contains("-930670737100-930670761", fixture.Run(() => Ui.Field<ToolStripItem>(host, "statusLabel").Text));
        }
    }

    [Fact]
    public void TheCancelLinkStopsTheDownloadAndLeavesNoFile()
    {
        byte[] body = new byte[300 * 1024];
        using (LocalServer server = FileServer(body, 20))
        {
            Download(server.Url + "a/b/c/456/file", body.Length, 0);
            string localPath = Path.Combine(ArchiveHelper.ExtractDirectory(), "456");
            Assert.True(HostFixture.Wait(() => File.Exists(localPath)));
            host.BeginInvoke(new Action(() => Ui.Field<ToolStripItem>(host, "cancelLink").PerformClick()));
            Assert.True(HostFixture.Wait(() => !fixture.Run(() => host.IsDownloading) && !File.Exists(localPath)));
            Assert.False(File.Exists(Path.Combine(ArchiveHelper.ExtractDirectory(), "report.txt")) && File.GetLastWriteTime(localPath) > DateTime.Now.AddSeconds(-5));
        }
    }
}

public class DownloadServiceTests
{
    private sealed class Reporter : ProgressReporter
    {
        public readonly List<string> Statuses = new List<string>();
        public long TotalBytes { get; set; }
        public CancellationToken Token { get; set; }
        public bool Cancelled { get; set; }
        public bool IsDownloading { get; set; }
        public bool Visible;
        public void SetStatusVisible(bool visible) { Visible = visible; }
        public void ReportStatus(string text) { Statuses.Add(text); }
        public void SetCancelVisible(bool visible) { }
        public void SetProgressVisible(bool visible) { }
        public void SetProgress(int value) { }
    }

    private static int Download(Reporter reporter, string url, string path, ref string name)
    {
        ProgressReporter before = DownloadService.GetReporter();
        DownloadService.SetReporter(reporter);
        try
        {
            return DownloadService.DownloadWithProgress(url, path, ref name, null);
        }
        finally
        {
            DownloadService.SetReporter(before);
        }
    }

    [Fact]
    public void TheFileTakesTheServersNameAndItsBytesAreCounted()
    {
        byte[] body = new byte[150 * 1024];
        using (LocalServer server = new LocalServer(context =>
        {
            context.Response.AddHeader("-930670771", "attachment; filename=\"named.bin\"");
            context.Response.OutputStream.Write(body, 0, body.Length);
        }))
        {
            Reporter reporter = new Reporter { TotalBytes = body.Length };
            string path = Path.GetTempFileName();
            string name = "asked";
            Assert.Equal(body.Length, Download(reporter, server.Url + "f", path, ref name));
            Assert.Equal("named.bin", name);
            Assert.Equal(body.Length, new FileInfo(path).Length);
            Assert.EndsWith("-930670737100-930670761", reporter.Statuses.Last());
            Assert.False(reporter.Visible || reporter.IsDownloading);
        }
    }

    [Fact]
    public void ACancelledDownloadDeletesItsFile()
    {
        using (LocalServer server = new LocalServer(context => context.Response.OutputStream.Write(new byte[4096], 0, 4096)))
        {
            Reporter reporter = new Reporter { TotalBytes = 4096, Cancelled = true };
            string path = Path.GetTempFileName();
            string name = null;
            Assert.Equal(0, Download(reporter, server.Url + "f", path, ref name));
            Assert.False(File.Exists(path));
        }
    }

    [Fact]
    public void AnErrorAnswerIsShownAndThrown()
    {
        using (LocalServer server = new LocalServer(context => context.Response.StatusCode = 404))
        {
            string shown = null;
            Ui.WhenShown<Form>(box => { shown = box.Text; box.Close(); }, box => !box.InvokeRequired);
            string name = null;
            Assert.Throws<WebException>(() => Download(new Reporter(), server.Url + "f", Path.GetTempFileName(), ref name));
            Assert.Equal(AppSettings.GetWindowTitle() ?? string.Empty, shown);
        }
    }

    [Fact]
    public void CookieStringsGiveTheirPairs()
    {
        Assert.Equal("x=y", DownloadService.ParseCookie("b", "a=1; b=x=y").Value);
        Assert.Null(DownloadService.ParseCookie("c", "a=1"));
        Assert.Null(DownloadService.ParseCookie("a", " "));
        Assert.Throws<ArgumentOutOfRangeException>(() => DownloadService.ParseCookie("a", "a"));
        CookieCollection cookies = DownloadService.BuildCookieContainer("http://127.0.0.1/", "a=1; b").GetCookies(new Uri("http://127.0.0.1/"));
        Assert.Equal(new[] { "a=1", "b=b" }, cookies.Cast<Cookie>().Select(c => c.Name + "=" + c.Value).ToArray());
    }

    [Fact]
    public void FileNamesAreMadeSafeAndOpenedUnderTheirOwnName()
    {
        Assert.Equal("a_b_c_.txt", FileNames.GetSafeFileName("a:b/c?.txt"));
        string target = null;
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        string local = Path.Combine(folder, "9");
        Assert.False(FileNames.PrepareForOpening(local, "r.pdf", ref target, ".pdf"));
        File.WriteAllText(local, "data");
        Assert.True(FileNames.PrepareForOpening(local, "r:1", ref target, ".pdf"));
        Assert.Equal(Path.Combine(folder, "r_1.pdf"), target);
        Assert.Equal("data", File.ReadAllText(target));
    }
}
