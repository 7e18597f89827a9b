/// <summary>
/// Three touch phases, valued 0 for Moved through 2 for Began.
/// </summary>
public enum iPhoneTouchPhase
{
	Moved,
	Ended,
	Began
}
