using System.Threading;

/// <summary>
/// Shows a download's progress in the window's status strip; its cancel link cancels the token.
/// </summary>
public interface ProgressReporter
{
	long TotalBytes { get; }

	CancellationToken Token { get; }

	bool Cancelled { get; }

	bool IsDownloading { get; set; }

	void SetStatusVisible(bool visible);

	void ReportStatus(string text);

	void SetCancelVisible(bool visible);

	void SetProgressVisible(bool visible);

	void SetProgress(int value);
}
