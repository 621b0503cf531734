using System.Collections.Generic;
using System.ComponentModel;

public sealed partial class Invoker {
	public Invoker() {
	}

	/// <summary>
	/// Built once for the type, so every call shares a single delegate.
	/// </summary>
	private static DispatchHandler handler = new DispatchHandler(Dispatch);

	private static Invoker instance = null;

	private sealed class ViewOptions {
		public bool IsLoaded;
		public bool IsDirty;
		public string Title;
		public string Url;
	}

	private sealed class WindowHolder {
		public DownloadItem Item;
	}

	private sealed class ServiceHolder {
		public ActionBase Item;
	}

	private sealed class ModelHolder {
		public ActionBase Item;
	}

	private sealed class WindowStateHolder {
		public DownloadItem Item;
		public ViewOptions Options;
	}

	private sealed class ModelState {
		public ActionBase Model;
	}

	private sealed class WindowDataHolder {
		public DownloadItem Item;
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
	/// Takes an integer code followed by any number of arguments.
	/// </summary>
	private delegate void DispatchHandler(int code, params object[] args);

	private static BrowserHost host;

	private static ISynchronizeInvoke synchronizer;
}
