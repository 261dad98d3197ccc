/// <summary>
/// Four states, None first, for tracking the progress of a click.
/// </summary>
public enum ClickState
{
	None,
	Began,
	Moved,
	Ended
}
