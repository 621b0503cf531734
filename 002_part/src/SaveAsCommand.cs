using System;
using System.IO;
using System.Windows.Forms;

internal sealed class SaveAsCommand : TaskBase
{
	public SaveAsCommand(DownloadItem job)
	{
		this.CurrentJob = job;
		this.Title = StringDecoder.Decode(-930675680);
		this.Command = StringDecoder.Decode(-930675680);
		// The argument text depends on whether the locale matches one particular value.
		this.Argument = (AppSettings.GetLocale() != StringDecoder.Decode(-930675098)) ? StringDecoder.Decode(-930671365) : StringDecoder.Decode(-930671379);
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
		// Builds a single-type dialog filter from the type description and the job's extension.
		string filter = this.CurrentJob.GetTypeDescription() + StringDecoder.Decode(-930673999) + extension;
		try
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.FileName = FileNames.GetSafeFileName(fileName);
			saveFileDialog.Filter = filter;
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				string target = saveFileDialog.FileName;
				// Overwrites an existing file at the chosen path; a cancelled dialog copies
				// nothing and returns false.
				File.Copy(localPath, target, true);
				return true;
			}
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message, StringDecoder.Decode(-930671397));
		}
		return false;
	}
}
