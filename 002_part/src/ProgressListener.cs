/// <summary>
/// Told while a download runs, so that the window keeps answering.
/// </summary>
public interface ProgressListener
{
	void Pump();
}
