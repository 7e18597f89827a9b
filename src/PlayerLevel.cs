// ======================================
// Infinity

public enum PlayerLevel
{
	/// <summary>
	/// Values run from 0 for Easy to 3 for Insane.
	/// </summary>
	Easy,
	Normal,
	Hard,
	Insane
}
