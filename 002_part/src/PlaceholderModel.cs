/// <summary>
/// Holds no state and has no behaviour beyond construction.
/// </summary>
internal sealed class PlaceholderModel
{

	public PlaceholderModel()
	{
	}
}
