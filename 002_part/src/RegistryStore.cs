using Microsoft.Win32;

/// <summary>
/// The one value the window keeps under the current user's key for the product.
/// </summary>
internal sealed class RegistryStore
{
	private const string KeyPath = @"Software\Support Tools";

	private const string ValueName = "Locale";

	public void Save(string value)
	{
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
		{
			key.SetValue(ValueName, value);
		}
	}

	public string Load()
	{
		using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
		{
			return key == null ? null : key.GetValue(ValueName) as string;
		}
	}
}
