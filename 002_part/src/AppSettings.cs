using System;

internal sealed class AppSettings
{
	public AppSettings()
	{
	}

	public static string GetProductName()
	{
		return productName;
	}

	internal static void SetProductName(string value)
	{
		productName = value;
	}

	public static string GetVersion()
	{
		return version;
	}

	public static void SetVersion(string value)
	{
		version = value;
	}

	public static string GetWindowTitle()
	{
		return windowTitle;
	}

	public static void SetWindowTitle(string value)
	{
		windowTitle = value;
	}

	public static string GetLocale()
	{
		return locale;
	}

	internal static void SetLocale(string value)
	{
		locale = value;
	}

	/// <summary>
	/// Appends the alternate tag only while UseAlternateTag is false.
	/// </summary>
	public static string BuildDefaultTag()
	{
		return BaseTag + ((!UseAlternateTag) ? (StringDecoder.Decode(-930674728) + AlternateTag) : StringDecoder.Decode(-930674711));
	}

	/// <summary>
	/// Text2 stays null, so the first format slot is always empty; empty text is returned when no
	/// branch matches.
	/// </summary>
	public static string FormatDetailedMessage(string type, string source, string detail, string value)
	{
		string text = string.Empty;
		string text2 = null;
		if (source != null)
		{
			string currentId = AppSettings.ResolveCurrentId();
			if (detail != null)
			{
				text = string.Format(ExtendedFormat + AppSettings.BuildDefaultTag(), new object[]
				{
						text2,
						value,
						type,
						currentId,
						detail
				});
			}
			else if (type == StringDecoder.Decode(-930674742))
			{
				text = string.Format(MessageFormat + AppSettings.BuildDefaultTag(), currentId);
			}
			else if (type == StringDecoder.Decode(-930675139))
			{
				text = string.Format(FormatTemplate, text2, value);
			}
		} else
		{
			text = string.Format(FormatTemplate, text2, value);
		}
		// The same marker replacement adds the current locale to every result.
		return text.Replace(StringDecoder.Decode(-930675154), StringDecoder.Decode(-930675168) + AppSettings.GetLocale());
	}

	public static string FormatSimpleMessage(string type, string source, string detail)
	{
		string text = string.Empty;
		if (source != null)
		{
			string currentId = AppSettings.ResolveCurrentId();
			if (detail != null)
			{
				text = string.Format(ExtendedFormatSimple + AppSettings.BuildDefaultTag(), type, currentId, detail);
			}
			else if (type == StringDecoder.Decode(-930674742))
			{
				text = string.Format(MessageFormatSimple + AppSettings.BuildDefaultTag(), currentId);
			}
		}
		else
		{
			// Without a source, the page address is returned instead of a message.
			text = AppSettings.GetPageAddress();
		}
		return text.Replace(StringDecoder.Decode(-930675154), StringDecoder.Decode(-930675168) + AppSettings.GetLocale());
	}

	public static string ResolveCurrentId()
	{
		// Returns the current id, with a suffix added only for one exact value.
		string text = AppSettings.GetCurrentId();
		if (text == StringDecoder.Decode(-930675180))
		{
			text += StringDecoder.Decode(-930675191);
		}
		return text;
	}

	public static string GetCurrentId()
	{
		return currentId;
	}

	public static void SetCurrentId(string value)
	{
		currentId = value;
	}

	public static string GetDownloadUrl()
	{
		return downloadUrl;
	}

	public static void SetDownloadUrl(string value)
	{
		downloadUrl = value;
	}

	public static bool IsDebugMode()
	{
		return debugMode;
	}

	internal static void SetDebugMode(bool value)
	{
		debugMode = value;
	}

	public static string GetPageAddress()
	{
		return pageAddress;
	}

	public static void SetPageAddress(string value)
	{
		pageAddress = value;
	}

	public static bool IsVerbose()
	{
		return verbose;
	}

	public static void SetVerbose(bool value)
	{
		verbose = value;
	}

	public static bool IsSilent()
	{
		return silent;
	}

	public static void SetSilent(bool value)
	{
		silent = value;
	}

	public static string DefaultTitle = StringDecoder.Decode(-930675544);

	public static string FallbackTitle = StringDecoder.Decode(-930675544);

	public static string FormatTemplate = StringDecoder.Decode(-930675583);

	public static string MessageFormat = StringDecoder.Decode(-930675473);

	public static string MessageFormatSimple = StringDecoder.Decode(-930675473);

	/// <summary>
	/// Static fields initialize in textual order, so BaseTag, UseAlternateTag and AlternateTag are
	/// still null or false when this runs.
	/// </summary>
	public static string ExtendedFormat = StringDecoder.Decode(-930674901) + AppSettings.BuildDefaultTag();

	public static string ExtendedFormatSimple = StringDecoder.Decode(-930674849) + AppSettings.BuildDefaultTag();

	public static string BaseTag = StringDecoder.Decode(-930674797);

	public static bool UseAlternateTag = false;

	public static string AlternateTag = StringDecoder.Decode(-930674699);

	private static string productName;

	private static string version;

	private static string windowTitle;

	private static string locale;

	private static string currentId;

	private static string downloadUrl;

	private static bool debugMode;

	private static string pageAddress;

	private static bool verbose;

	private static bool silent;
}
