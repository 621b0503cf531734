internal sealed partial class AppUpdater {
    internal static System.Action<string> LogSink;
    public System.Func<object, System.Version> VersionParser;
    public System.Func<string, object> ContentLoader;
    public string ManifestFileName;
    private AppUpdater.UpdatePackage currentPackage;
    public int RetryDelayMs = 2000;
    private string packageFileName = StringDecoder.DecodeString(-1368689315);
    private string pendingFileName = StringDecoder.DecodeString(-1368688973);
    private string packageDirectory = System.IO.Path.GetDirectoryName(typeof(AppUpdater).Assembly.Location);
    private string updateBaseUrl = StringDecoder.DecodeString(-1368689014);
    private object syncRoot = new object();
    private bool refreshPending = true;

    public AppUpdater() {
    }

    static AppUpdater() {
    }

    private static void Log(string format, params object[] args) {
        Log(string.Format(format, args));
    }

    private static void Log(string message) {
        if (LogSink != null) {
            LogSink(message);
        }
    }

    private object LoadContent(string path) {
        object content;

        if (ContentLoader != null) {
            try {
                content = ContentLoader(path);
            } catch (System.Exception) {
                content = null;
            }
        } else {
            return null;
        }

        return content;
    }

    internal AppUpdater.UpdatePackage RunUpdate(string packageFile, string directory) {
        packageFileName = packageFile;
        pendingFileName = System.IO.Path.GetFileNameWithoutExtension(packageFile) + StringDecoder.DecodeString(-1368688911) + System.IO.Path.GetExtension(packageFile);

        if (directory != null) {
            packageDirectory = directory;

            if (!System.IO.Directory.Exists(directory)) {
                System.IO.Directory.CreateDirectory(directory);
            }
        }

        Log(StringDecoder.DecodeString(-1368688903));
        AppUpdater.UpdatePackage package = this.FindLocalPackage();
        currentPackage = package;

        if (package == null) {
            Log(StringDecoder.DecodeString(-1368688930));
            package = DownloadUpdate();
            Log(StringDecoder.DecodeString(-1368689055));
        } else {
            lock (syncRoot) {
                refreshPending = false;
            }

            Log(StringDecoder.DecodeString(-1368689075));
            AppUpdater.CallbackScheduler.Schedule(new System.Action(OnRetry), RetryDelayMs);
        }

        lock (syncRoot) {
            if (refreshPending) {
                Log(StringDecoder.DecodeString(-1368688748));
                package = this.FindLocalPackage();
                refreshPending = false;
            } else {
                Log(StringDecoder.DecodeString(-1368688644));
            }
        }

        Log(StringDecoder.DecodeString(-1368688844));

        if (package == null) {
            Log(StringDecoder.DecodeString(-1368688880));
        } else {
            Log(StringDecoder.DecodeString(-1368688816) + package);
        }

        return package;
    }

    private AppUpdater.UpdatePackage FindLocalPackage() {
        string packagePath = System.IO.Path.Combine(packageDirectory, packageFileName);
        string pendingPath = System.IO.Path.Combine(packageDirectory, pendingFileName);
        AppUpdater.UpdatePackage pending = ReadPackage(pendingPath);
        Log(StringDecoder.DecodeString(-1368690511), pending);
        AppUpdater.UpdatePackage installed = ReadPackage(packagePath);
        Log(StringDecoder.DecodeString(-1368690556), installed);
        AppUpdater.UpdatePackage selected = this.SelectNewer(pending, installed, packagePath);

        if (selected != null) {
            Log(StringDecoder.DecodeString(-1368690539), selected, packageFileName);
        } else {
            Log(StringDecoder.DecodeString(-1368690442), selected);
        }

        return selected;
    }

    private AppUpdater.UpdatePackage ReadPackage(string path) {
        if (!System.IO.File.Exists(path)) {
            return null;
        }

        if (VersionParser == null) {
            throw new System.Exception(StringDecoder.DecodeString(-1368690488));
        }

        if (ContentLoader == null) {
            throw new System.Exception(StringDecoder.DecodeString(-1368690641));
        }

        AppUpdater.UpdatePackage package = new AppUpdater.UpdatePackage();
        package.FilePath = path;
        package.Content = this.LoadContent(path);

        if (package.Content == null) {
            return null;
        }

        package.PackageVersion = this.VersionParser(package.Content);
        return package;
    }

    private AppUpdater.UpdatePackage SelectNewer(AppUpdater.UpdatePackage pending, AppUpdater.UpdatePackage installed, string packagePath) {
        if (pending == null) {
            return installed;
        }

        if (installed == null) {
            this.PromotePackage(pending, packagePath);
            return pending;
        }

        if (pending.PackageVersion.CompareTo(installed.PackageVersion) > 0) {
            this.PromotePackage(pending, packagePath);
            return pending;
        }

        this.TryDelete(pending.FilePath);
        return installed;
    }

    private void TryDelete(string path) {
        try {
            System.IO.File.Delete(path);
        }
        catch (System.Exception) {
        }
    }

    private void PromotePackage(AppUpdater.UpdatePackage package, string targetPath) {
        string backupPath = System.IO.Path.GetTempFileName();

        try {
            System.IO.File.Delete(backupPath);

            if (System.IO.File.Exists(targetPath)) {
                System.IO.File.Move(targetPath, backupPath);
            }

            System.IO.File.Move(package.FilePath, targetPath);
            package.FilePath = targetPath;

            if (System.IO.File.Exists(backupPath)) {
                System.IO.File.Delete(backupPath);
            }
        }
        catch (System.Exception) {
            if (System.IO.File.Exists(backupPath)) {
                System.IO.File.Delete(backupPath);
            }
        }
    }

    private AppUpdater.UpdatePackage DownloadUpdate() {
        string pendingPath = System.IO.Path.Combine(packageDirectory, pendingFileName);
        return this.FetchUpdate(currentPackage, pendingPath);
    }

    private AppUpdater.UpdatePackage FetchUpdate(AppUpdater.UpdatePackage current, string targetPath) {
        AppUpdater.UpdatePackage result = current;
        AppUpdater.UpdateManifest manifest = this.ReadManifest();

        if (manifest == null) {
            Log(StringDecoder.DecodeString(-1368690672));
            return result;
        }

        Log(StringDecoder.DecodeString(-1368690571), manifest.ManifestVersion);

        if ((manifest != null) && ((current != null) && (current.PackageVersion.CompareTo(manifest.ManifestVersion) >= 0))) {
            Log(StringDecoder.DecodeString(-1368690601));
            return result;
        }

        Log(StringDecoder.DecodeString(-1368690258));
        AppUpdater.UpdatePackage downloaded = new AppUpdater.UpdatePackage();

        if (this.DownloadFile(manifest.DownloadUrl, targetPath)) {
            downloaded.Content = this.LoadContent(targetPath);

            if (downloaded.Content != null) {
                downloaded.PackageVersion = this.VersionParser(downloaded.Content);
            } else {
                Log(StringDecoder.DecodeString(-1368690298));
            }
        } else {
            Log(StringDecoder.DecodeString(-1368690279));
        }

        if ((downloaded != null) && (downloaded.Content != null)) {
            result = downloaded;
        } else {
            Log(StringDecoder.DecodeString(-1368690193));
        }

        return result;
    }

    private AppUpdater.UpdateManifest ReadManifest() {
        string url = this.updateBaseUrl;

        if (!string.IsNullOrEmpty(ManifestFileName)) {
            url += this.ManifestFileName;
        } else {
            url += System.IO.Path.ChangeExtension(this.packageFileName, StringDecoder.DecodeString(-1368690212));
        }

        AppUpdater.UpdateManifest manifest = null;

        try {
            string response = WebFetcher.Download(url, false);

            if (response == null) {
                return null;
            }

            string[] lines = response.Replace(StringDecoder.DecodeString(-1368689402), StringDecoder.DecodeString(-1368687692)).Split(new string[] { StringDecoder.DecodeString(-1368687692) }, System.StringSplitOptions.RemoveEmptyEntries);

            if (lines == null) {
                return null;
            }

            System.Collections.Generic.Dictionary<string, string> values = new System.Collections.Generic.Dictionary<string, string>();

            foreach (string line in lines) {
                if (!line.Trim().StartsWith(StringDecoder.DecodeString(-1368690392))) {
                    string[] parts = line.Trim().Split('=');

                    if (parts.Length > 0) {
                        string key = parts[0];
                        string value = line.Substring(key.Length);

                        if (value.StartsWith(StringDecoder.DecodeString(-1368690384))) {
                            value = value.Substring(1);
                        }

                        values.Add(key.ToLower(), value);
                    }
                }
            }

            if (!values.ContainsKey(StringDecoder.DecodeString(-1368690376)) || !values.ContainsKey(StringDecoder.DecodeString(-1368690429)) || !values.ContainsKey(StringDecoder.DecodeString(-1368690415))) {
                return null;
            }

            manifest = new AppUpdater.UpdateManifest();
            manifest.PackageName = values.ContainsKey(StringDecoder.DecodeString(-1368690376)) ? values[StringDecoder.DecodeString(-1368690376)] : null;
            manifest.ManifestVersion = values.ContainsKey(StringDecoder.DecodeString(-1368690429)) ? new System.Version(values[StringDecoder.DecodeString(-1368690429)]) : null;
            manifest.DownloadUrl = values.ContainsKey(StringDecoder.DecodeString(-1368690415)) ? values[StringDecoder.DecodeString(-1368690415)] : null;
        }
        catch (System.Exception) {
            return null;
        }

        return manifest;
    }

    private bool DownloadFile(string url, string targetPath) {
        Log(StringDecoder.DecodeString(-1368690405), System.IO.Path.GetFileName(targetPath));

        try {
            using (System.Net.WebClient client = new System.Net.WebClient()) {
                client.Proxy = null;
                client.UseDefaultCredentials = false;
                client.DownloadFile(url, targetPath);
            }

            Log(StringDecoder.DecodeString(-1368690313), System.IO.Path.GetFileName(targetPath));
            return true;
        }
        catch (System.Exception ex) {
            Log(StringDecoder.DecodeString(-1368690362), System.IO.Path.GetFileName(targetPath), ex.Message);
            return false;
        }
    }

    private void OnRetry() {
        Log(StringDecoder.DecodeString(-1368690342));
        this.DownloadUpdate();
        lock (syncRoot) {
            refreshPending = true;
        }

        Log(StringDecoder.DecodeString(-1368689991));
    }

    internal string GetReleaseNotes() {
        return null;
    }

    internal sealed class UpdatePackage {
        internal System.Version PackageVersion;
        internal string FilePath;
        internal object Content;

        public UpdatePackage() {
        }

        public override string ToString() {
            return string.Format(StringDecoder.DecodeString(-1368689325), this.PackageVersion);
        }
    }

    private sealed class UpdateManifest {
        public string PackageName;
        public System.Version ManifestVersion;
        public string DownloadUrl;

        public UpdateManifest() {
        }
    }

    private sealed partial class CallbackScheduler {
        private static System.Action scheduledAction;
        private static System.Action runningAction;

        public CallbackScheduler() {
        }

        static CallbackScheduler() {
        }
    }
}
