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
	/// Runs Dispatch with the code and its arguments on the window's thread.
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
	private static void Dispatch(int code, params object[] args) {
		WindowDataHolder data = new WindowDataHolder();
		data.Item = new DownloadItem();
		data.Item.Id = (long)args[0];
		data.Item.TotalBytes = host.TotalBytes;
		data.Options = new ViewOptions();
		if (code == 16) {
			data.Options.Url = AppSettings.GetPageAddress();
		} else if (code == 17) {
			data.Item.SuggestedFileName = (string)args[1];
			data.Options.Url = (string)args[2];
		} else {
			return;
		}
		data.Item.Url = data.Options.Url;
		data.Values = data.Item.GetAttributes();
		data.Values[StringDecoder.Decode(-930671501)] = data.Options.Url;

		ModelRefresher refresher = new ModelRefresher();
		refresher.Model = ChooseTask(data.Item);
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
