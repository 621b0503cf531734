/// <summary>
/// What the window and its page tell each other of the page: its object key and title, written
/// as "key|title".
/// </summary>
internal sealed class PageInfo
{
	private string key;

	private string title;

	public string GetKey()
	{
		return key;
	}

	public void SetKey(string value)
	{
		key = value;
	}

	public string GetTitle()
	{
		return title;
	}

	public void SetTitle(string value)
	{
		title = value;
	}

	public override string ToString()
	{
		return key + "|" + title;
	}

	public static PageInfo Parse(string data)
	{
		PageInfo info = new PageInfo();
		int separator = data.IndexOf('|');
		info.SetKey(separator > 0 ? data.Substring(0, separator) : null);
		info.SetTitle(data.Substring(separator + 1));
		return info;
	}
}
