internal sealed partial class LifeSpanHandler
{
	private static BrowserHost Host
	{
		get
		{
			return host;
		}

		set
		{
			host = value;
		}
	}
}
