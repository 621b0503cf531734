using System;
using System.Diagnostics;
using System.Windows.Forms;

internal sealed class DownloadAndOpenCommand : TaskBase
{
	public DownloadAndOpenCommand(DownloadItem job)
	{
		this.CurrentJob = job;
		this.Title = StringDecoder.Decode(-930671214);
		this.Command = StringDecoder.Decode(-930671214);
		this.Argument = StringDecoder.Decode(-930671454);
	}

	public override bool Execute()
	{
		if (!base.Execute())
		{
			return false;
		}
		string fileName = this.CurrentJob.GetFileName();
		string extension = this.CurrentJob.GetExtension();
		string localPath = this.CurrentJob.GetLocalPath();
		try
		{
			string target = localPath;
			// The helper may rewrite target before opening; false means nothing is opened.
			if (!FileNames.PrepareForOpening(localPath, fileName, ref target, extension))
			{
				return false;
			}
			try
			{
				Process.Start(target);
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(Localizer.Localize(StringDecoder.Decode(-930673351)) + StringDecoder.Decode(-930671440), target, ex.Message));
				return false;
			}
			return true;
		}
		catch
		{
		}
		// Any exception other than the one from Process.Start ends up here and yields false.
		return false;
	}
}
