using System;
using System.Diagnostics;
using System.Windows.Forms;

internal sealed class OpenUrlCommand : TaskBase
{
	public OpenUrlCommand(DownloadItem job)
	{
		this.CurrentJob = job;
		this.Title = StringDecoder.Decode(-930671214);
		this.Command = StringDecoder.Decode(-930671223);
		this.Argument = StringDecoder.Decode(-930671166);
	}

	/// <summary>
	/// Both the base check and the final base call must succeed, so base.Execute runs twice on the
	/// success path.
	/// </summary>
	public override bool Execute()
	{
		if (!base.Execute())
		{
			return false;
		}
		string url = this.CurrentJob.GetAttributes()[StringDecoder.Decode(-930671501)].ToString();
		// The URL is given its missing parts before parsing; anything that is not absolute http or
		// https is refused.
		if (url.StartsWith(StringDecoder.Decode(-930671511)))
		{
			url = StringDecoder.Decode(-930671519) + url;
		}
		if (!url.Contains(StringDecoder.Decode(-930674060)))
		{
			url = StringDecoder.Decode(-930671551) + url;
		}
		Uri uri;
		if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
		{
			return false;
		}
		try
		{
			// Uses AbsoluteUri so the string handed to the shell is the normalized parsed form.
			Process.Start(uri.AbsoluteUri);
		}
		catch (Exception ex)
		{
			MessageBox.Show(string.Format(Localizer.Localize(StringDecoder.Decode(-930673351)) + StringDecoder.Decode(-930671440), url, ex.Message));
			return false;
		}
		return base.Execute();
	}
}
