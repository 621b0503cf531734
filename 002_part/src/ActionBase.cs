/// <summary>
/// A task the user can choose; Execute runs it.
/// </summary>
internal abstract class ActionBase
{
	public abstract bool Execute();
}
