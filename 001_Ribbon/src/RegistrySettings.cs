using Microsoft.Win32;

/// <summary>
/// The product's settings under the current user's registry key: the stored and pending versions
/// and the address of the release description.
/// </summary>
internal static class RegistrySettings {
    private static string registryKeyPath;

    public static void SetRegistryKeyPath(string path) {
        registryKeyPath = @"Software\" + path;
    }

    public static string GetStoredVersion() {
        return GetValue("StoredVersion");
    }

    public static void SetStoredVersion(string value) {
        SetValue("StoredVersion", value);
    }

    public static string GetPendingVersion() {
        return GetValue("PendingVersion");
    }

    public static void SetPendingVersion(string value) {
        SetValue("PendingVersion", value);
    }

    public static string GetUpdateUrl() {
        return GetValue("UpdateUrl");
    }

    private static string GetValue(string name) {
        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(registryKeyPath)) {
            return key == null ? null : key.GetValue(name) as string;
        }
    }

    private static void SetValue(string name, string value) {
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(registryKeyPath)) {
            key.SetValue(name, value);
        }
    }
}
