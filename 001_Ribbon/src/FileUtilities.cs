internal static class FileUtilities {
    /// <summary>
    /// A missing or unreadable version counts as 0.0.
    /// </summary>
    public static System.Version ParseVersion(string value) {
        System.Version version;
        return System.Version.TryParse(value, out version) ? version : new System.Version(0, 0);
    }
}
