using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using Symeza.Garbelio.Revit.Ribbon;
using Xunit;

public class AddInTests
{
    private static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    private static void SetUpdateUrl(string url)
    {
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\jalnoVio"))
            key.SetValue("UpdateUrl", url);
    }

    private static string MakePackage(string path, string version)
    {
        using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
        {
            foreach (string[] entry in new[] { new[] { "version.txt", version }, new[] { "ribbon.csv", "Tab|T\nPanel|P\nExec|Log||Print|Log|blank|.png\n" }, new[] { "icons/blank16.png", "x" }, new[] { "documents/Help_ENU.txt", "help" } })
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry(entry[0]).Open()))
                    writer.Write(entry[1]);
        }
        return path;
    }

    private sealed class TestCmd : Cmd
    {
        public TestCmd(string parameter) : base(parameter) { }
    }

    [Fact]
    public void StartupRequestsTheReleaseDescriptionAndGoesOnToTheRibbon()
    {
        using (LocalServer server = new LocalServer(context => { }))
        {
            SetUpdateUrl(server.Url + "release.txt");
            UIControlledApplication.Created.Clear();
            new JalnoVio().OnStartup(new UIControlledApplication());
            Assert.True(server.Saw("/release.txt"));
            // The shipped package was found and the ribbon begun (under Mono it stops at the icons: WPF).
            Assert.Equal("Tab hhLink", UIControlledApplication.Created[0]);
            Assert.StartsWith("Panel hhLink/Tools", (string)UIControlledApplication.Created[1]);
        }
    }

    [Fact]
    public void AnEmptyDescriptionGetsItsOwnStatus()
    {
        UpdateChecker checker = new UpdateChecker();
        FieldInfo jobField = typeof(UpdateChecker).GetField("downloadJob", BindingFlags.Instance | BindingFlags.NonPublic);
        object job = jobField.GetValue(checker);
        job.GetType().GetField("TargetPath", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(job, Path.GetTempFileName());
        jobField.SetValue(checker, job);
        typeof(UpdateChecker).GetMethod("ProcessVersionFile", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(checker, null);
        object release = Ui.Field<object>(checker, "releaseData");
        Assert.Equal(-911, Ui.Field<int>(release, "statusCode"));
        Assert.Equal(string.Empty, Ui.Field<string>(release, "version"));
    }

    [Fact]
    public void TheUsersCheckComparesWithTheStoredVersionTheStartupCheckWithThePendingOne()
    {
        RegistrySettings.SetRegistryKeyPath("jalnoVioTest");
        RegistrySettings.SetStoredVersion("1.0");
        RegistrySettings.SetPendingVersion("2.0");
        UpdateChecker checker = new UpdateChecker();
        FieldInfo releaseField = typeof(UpdateChecker).GetField("releaseData", BindingFlags.Instance | BindingFlags.NonPublic);
        object release = releaseField.GetValue(checker);
        release.GetType().GetField("version", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(release, "1.5");
        releaseField.SetValue(checker, release);
        MethodInfo isNewer = typeof(UpdateChecker).GetMethod("GarbeLioTrustV", BindingFlags.Instance | BindingFlags.NonPublic);
        checker.GetType().GetField("wasUserInteraction", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(checker, true);
        Assert.True((bool)isNewer.Invoke(checker, null));
        checker.GetType().GetField("wasUserInteraction", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(checker, false);
        Assert.False((bool)isNewer.Invoke(checker, null));
        RegistrySettings.SetRegistryKeyPath("jalnoVio");
    }

    [Fact]
    public void APendingPackageNewerThanTheInstalledOneReplacesIt()
    {
        string folder = NewFolder();
        string installed = MakePackage(Path.Combine(folder, "jalnovio.zip"), "1.0");
        string pending = MakePackage(Path.Combine(folder, "jalnovio-1368688911.zip"), "2.0");
        PackageManifest manifest = PackageLoader.CheckForUpdate("hhLink", folder, "jalnovio");
        Assert.Equal(new Version(2, 0), manifest.GetVersion());
        Assert.False(File.Exists(pending));
        Assert.Equal(new Version(2, 0), PackageManifest.Load(installed).GetVersion());
        Assert.Equal(new[] { "Tab", "Panel", "Exec" }, manifest.GetEntries().Select(e => e.GetKind()).ToArray());
        Assert.Equal(new[] { "help_enu.txt" }, manifest.GetExtraFiles().Keys.ToArray());
    }

    [Fact]
    public void AnOlderPendingPackageIsDeletedAndNoPackageGivesNull()
    {
        string folder = NewFolder();
        MakePackage(Path.Combine(folder, "jalnovio.zip"), "2.0");
        string pending = MakePackage(Path.Combine(folder, "jalnovio-1368688911.zip"), "1.0");
        Assert.Equal(new Version(2, 0), PackageLoader.CheckForUpdate("hhLink", folder, "jalnovio").GetVersion());
        Assert.False(File.Exists(pending));
        Assert.Null(PackageLoader.CheckForUpdate("hhLink", NewFolder(), "jalnovio"));
    }

    [Fact]
    public void LayoutLinesGiveTheirFieldsByCount()
    {
        Assert.Equal("Tab", RibbonItemSpec.Parse("Tab").GetKind());
        Assert.Equal("T", RibbonItemSpec.Parse("Tab|T").GetTitle());
        Assert.Equal("a b", RibbonItemSpec.Parse("Exec|a\nb| ").GetTooltip());
        RibbonItemSpec five = RibbonItemSpec.Parse("Exec|L|Tip|Print|Log");
        Assert.Equal(new[] { "Print", "Log", null }, new[] { five.GetNamespaceName(), five.GetClassName(), five.GetSmallImageName() });
        RibbonItemSpec six = RibbonItemSpec.Parse("Exec|L||Print|Log|Wall");
        Assert.Equal("wall-1368688097", six.GetSmallImageName());
        RibbonItemSpec png = RibbonItemSpec.Parse("Exec|L||Print|Log|Wall|.png");
        Assert.Equal(new[] { "wall16.png", "wall32.png", "wall.png" }, new[] { png.GetSmallImageName(), png.GetLargeImageName(), png.GetTooltipImageName() });
        RibbonItemSpec ico = RibbonItemSpec.Parse("Exec|L||Print|Log|Wall|.ico");
        Assert.Equal(new[] { "wall.ico", "wall.ico", "wall.ico" }, new[] { ico.GetSmallImageName(), ico.GetLargeImageName(), ico.GetTooltipImageName() });
        RibbonItemSpec eight = RibbonItemSpec.Parse("Exec|L||Print|Log|S.png|L.png|T.png");
        Assert.Equal(new[] { "s.png", "l.png", "t.png" }, new[] { eight.GetSmallImageName(), eight.GetLargeImageName(), eight.GetTooltipImageName() });
        Assert.True(eight.IsAlwaysEnabled());
        Assert.Throws<Exception>(() => RibbonItemSpec.Parse("Exec|L||Print"));
        Assert.Throws<Exception>(() => RibbonItemSpec.Parse("Exec|L||Print|Log|S|L|T|X"));
    }

    [Fact]
    public void AGeneratedButtonClassRunsPrintWhichStartsSupportTools()
    {
        CommandInfo.Instances.Clear();
        CommandInfo print = new CommandInfo(RibbonItemSpec.Parse("Exec|Print||Print|Sheet"));
        string folder = NewFolder();
        RibbonBuilder.BuildCommandAssembly<Cmd>(CommandInfo.Instances, folder, "TestCmdRibbon");
        Assembly commands = Assembly.LoadFile(Path.Combine(folder, "TestCmdRibbon.dll"));
        IExternalCommandAvailability availability = (IExternalCommandAvailability)commands.CreateInstance("Symeza.Autodesk.Revit.Ribbon.RecentCommandAvailability");
        Assert.False(availability.IsCommandAvailable(null, null));

        IExternalCommand command = (IExternalCommand)commands.CreateInstance("Cmd" + print.Id);
        // Mono reads the backslashed path's folder as another one: it is named for the assembly search.
        Environment.SetEnvironmentVariable("MONO_PATH", AppDomain.CurrentDomain.BaseDirectory);
        string message = null;
        Assert.Equal(Result.Succeeded, command.Execute(null, ref message, null));
        // The key's separator is hidden, so the whole key is Print's value.
        Process tools = null;
        Assert.True(Ui.PumpUntil(() => (tools = SupportToolsProcess("-l Print-1368688155Sheet")) != null));
        System.Threading.Thread.Sleep(2000);
        Assert.False(tools.HasExited);
        tools.Kill();
    }

    private static Process SupportToolsProcess(string arguments)
    {
        foreach (string folder in Directory.GetDirectories("/proc"))
        {
            int id;
            if (!int.TryParse(Path.GetFileName(folder), out id))
                continue;
            try
            {
                string commandLine = File.ReadAllText(Path.Combine(folder, "cmdline")).Replace('\0', ' ');
                if (commandLine.Contains("Support Tools.exe " + arguments))
                    return Process.GetProcessById(id);
            }
            catch (Exception) { }
        }
        return null;
    }

    [Fact]
    public void TheActionCommandShowsTheDocumentWithItsLinks()
    {
        string s = "-1368689402";
        DocumentViewer.EmbeddedDocuments["help"] = Encoding.UTF8.GetBytes("-1368692066" + s + "http://127.0.0.1/doc" + s + "-1368691310" + s + "-1368691988" + s + "see -1368691972here-1368692028" + s + "-1368691310");
        DocumentViewer.SetDialogTitle("Help");
        LinkLabel label = null;
        Ui.WhenShown<LinkNoticeForm>(form => { label = form.GetSelectedLink(); form.Close(); });
        string message = null;
        new TestCmd("Action|µhelp").Execute(null, ref message, null);
        Assert.Equal("http://127.0.0.1/doc", label.Links.Cast<LinkLabel.Link>().Single().LinkData);
        Assert.StartsWith("see ", label.Text);
    }

    [Fact]
    public void TheAboutFormChecksForUpdatesWhenTheUserAsks()
    {
        using (LocalServer server = new LocalServer(context => { }))
        {
            SetUpdateUrl(server.Url + "release.txt");
            RegistrySettings.SetRegistryKeyPath("jalnoVio");
            UpdateState.ConfigureUpdateInfo("hhLink", "jalnoVio", "1.0.0.0", null, null);
            string answer = null;
            Ui.WhenShown<AboutForm>(about =>
            {
                Assert.Equal("jalnoVio 1.0.0.0", Ui.Field<System.Windows.Forms.Label>(about, "lblVersion").Text);
                // The checker's dialog runs on a thread of its own, and Mono's modal loops touch each other's forms: the
                // About closes only once that dialog is gone, or its handler fails and ends the test thread's next dialog.
                Ui.WhenShown<MessageForm2>(reply => { answer = reply.MessageLabel.Text; reply.Close(); about.BeginInvoke(new Action(() => { Ui.PumpUntil(() => !reply.IsHandleCreated); about.Close(); })); });
                Ui.Field<Button>(about, "btnUpdate").PerformClick();
            });
            string message = null;
            new TestCmd("Custom|About").Execute(null, ref message, null);
            Assert.True(Ui.PumpUntil(() => !Application.OpenForms.OfType<MessageForm2>().Any()));
            Assert.True(server.Saw("/release.txt"));
            // An empty description: the checker says so.
            Assert.Equal("-1368691508", answer);
        }
    }

    [Fact]
    public void TheUsersCheckPromptsForANewerRelease()
    {
        // The stand-in's texts stand for the hidden line and value separators.
        string release = string.Join("-1368687692", "AppName: -1368689378jalnoVio", "ReleaseInfo: -1368689378Fixes", "StatusID: -1368689378", "TrustedVer: -1368689378.2.0", "ActiveVer: -136868937820240115");
        using (LocalServer server = new LocalServer(context => { using (StreamWriter writer = new StreamWriter(context.Response.OutputStream)) writer.Write(release); }))
        {
            RegistrySettings.SetRegistryKeyPath("jalnoVio");
            UpdateState.ConfigureUpdateInfo("hhLink", "jalnoVio", "1.0.0.0", null, null);
            SetUpdateUrl(server.Url + "release.txt");
            string prompt = null;
            Ui.WhenShown<MessageForm>(form => { prompt = Ui.Field<Label>(form, "messageLabel").Text; form.Close(); });
            UpdateState.ShowUpdatePrompt("hhLink", true);
            Assert.True(Ui.PumpUntil(() => prompt != null && !Application.OpenForms.OfType<MessageForm>().Any()));
            Assert.EndsWith("1368689378.2.0", prompt);
        }
    }
}
