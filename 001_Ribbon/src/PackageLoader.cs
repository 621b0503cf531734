/// <summary>
/// Finds the ribbon's layout package through AppUpdater: a pending package newer than the
/// installed one replaces it, and the update server is asked for a newer one.
/// </summary>
internal static class PackageLoader {
    internal static PackageManifest CheckForUpdate(string name, string folder, string target) {
        AppUpdater updater = new AppUpdater();
        updater.ContentLoader = PackageManifest.Load;
        updater.VersionParser = content => ((PackageManifest)content).GetVersion();
        AppUpdater.UpdatePackage package = updater.RunUpdate(target + ".zip", folder);
        return package == null ? null : (PackageManifest)package.Content;
    }
}
