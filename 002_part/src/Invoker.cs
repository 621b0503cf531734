using System.Collections.Generic;
using System.ComponentModel;

public sealed partial class Invoker {
	public Invoker() {
	}

	/// <summary>
	/// Built once for the type, so every log call shares a single delegate.
	/// </summary>
	private static LogHandler handler = new LogHandler(Log);

	private static Invoker instance = null;

	private sealed class ViewOptions {
		public bool IsLoaded;
		public bool IsDirty;
		public string Title;
		public string Url;
	}

	private sealed class WindowHolder {
		public DownloadItem Window;
	}

	private sealed class ServiceHolder {
		public ActionBase Item;
	}

	private sealed class ModelHolder {
		public ActionBase Item;
	}

	private sealed class WindowStateHolder {
		public DownloadItem Window;
		public ViewOptions Options;
	}

	private sealed class ModelState {
		public ActionBase Model;
	}

	private sealed class WindowDataHolder {
		public DownloadItem Window;
		public Dictionary<object, object> Values;
		public ViewOptions Options;
	}

	/// <summary>
	/// Refresh runs Execute and ignores its result; Model must be set before the call.
	/// </summary>
	private sealed class ModelRefresher {
		public ActionBase Model;

		internal void Refresh() {
			this.Model.Execute();
		}
	}

	/// <summary>
	/// Takes an integer code followed by any number of format arguments.
	/// </summary>
	private delegate void LogHandler(int p0, params object[] p1);

	private static BrowserHost host;

	private static ISynchronizeInvoke synchronizer;
}
