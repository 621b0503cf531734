/// <summary>
/// What the update check knows of the product, and its start.
/// </summary>
internal static class UpdateState {
    private static string productName;
    private static string appName;
    private static string version;
    private static string description;
    private static System.Drawing.Icon icon;

    public static void ConfigureUpdateInfo(string product, string application, string appVersion, string appDescription, System.Drawing.Icon appIcon) {
        productName = product;
        appName = application;
        version = appVersion;
        description = appDescription;
        icon = appIcon;
        RegistrySettings.SetStoredVersion(appVersion);
    }

    public static string GetProductTitle() {
        return appName + " " + version;
    }

    public static string GetProductName() {
        return productName;
    }

    public static System.Drawing.Icon GetIcon() {
        return icon;
    }

    /// <summary>
    /// Downloads the release description from the address kept in the registry; without one there
    /// is nothing to check.
    /// </summary>
    public static void ShowUpdatePrompt(string name, bool userInteraction) {
        string url = RegistrySettings.GetUpdateUrl();

        if (string.IsNullOrEmpty(url)) {
            return;
        }

        UpdateChecker checker = new UpdateChecker();
        checker.StartDownload(url, System.IO.Path.Combine(System.IO.Path.GetTempPath(), name + ".txt"), userInteraction);
    }
}
