/// <summary>
/// The window's texts for its language. It has no table of its own: a text is shown as given.
/// </summary>
internal static class Localizer
{
	private static string language;

	public static void SetLanguage(string value)
	{
		language = value;
	}

	public static string Localize(string text)
	{
		return text;
	}
}
