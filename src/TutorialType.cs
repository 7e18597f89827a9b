// ======================================
// Tutorial

public enum TutorialType
{
	/// <summary>
	/// None has value 0; the rest follow in declared order.
	/// </summary>
	None,
	Mutil,
	Slide,
	Hold,
	Finish,
	Balance,
	Number,
	Tap,
	Shake
}
