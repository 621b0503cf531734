using System.ComponentModel;
using System.Windows.Forms;

public sealed partial class Invoker {
	public static void SetSynchronizer(ISynchronizeInvoke value) {
		synchronizer = value;
	}

	public static void SetHost(BrowserHost value) {
		host = value;
	}

	/// <summary>
	/// Runs Log with the code and its arguments on the window's thread.
	/// </summary>
	public static void Invoke(int code, object[] args) {
		if (synchronizer != null && synchronizer.InvokeRequired) {
			synchronizer.Invoke(handler, new object[] { code, args });
			return;
		}
		handler(code, args);
	}

	/// <summary>
	/// Code 16 is an object id from the command line, whose file is at the address the window
	/// shows; code 17 is a browser download: id, file name and address. Either becomes a
	/// DownloadItem, and the task the user chooses for it runs.
	/// </summary>
	private static void Log(int p0, params object[] p1) {
		WindowDataHolder data = new WindowDataHolder();
		data.Window = new DownloadItem();
		data.Window.Id = (long)p1[0];
		data.Window.TotalBytes = host.TotalBytes;
		data.Options = new ViewOptions();
		if (p0 == 16) {
			data.Options.Url = AppSettings.GetLogPath();
		} else if (p0 == 17) {
			data.Window.SuggestedFileName = (string)p1[1];
			data.Options.Url = (string)p1[2];
		} else {
			return;
		}
		data.Window.Url = data.Options.Url;
		data.Values = data.Window.GetAttributes();
		data.Values[StringDecoder.Decode(-930671501)] = data.Options.Url;

		ModelRefresher refresher = new ModelRefresher();
		refresher.Model = ChooseTask(data.Window);
		if (refresher.Model != null) {
			refresher.Refresh();
		}
	}

	private static ActionBase ChooseTask(DownloadItem item) {
		using (MainForm form = new MainForm()) {
			form.PageList.Items.Add(new DownloadAndOpenCommand(item));
			form.PageList.Items.Add(new SaveAsCommand(item));
			form.PageList.Items.Add(new OpenUrlCommand(item));
			form.PageList.SelectedIndex = 0;
			if (form.ShowDialog(host) != DialogResult.OK) {
				return null;
			}
			return (ActionBase)form.PageList.SelectedItem;
		}
	}
}
