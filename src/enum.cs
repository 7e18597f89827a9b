/// <summary>
/// Grade runs from F at 0 to S at 6, so higher grades compare greater.
/// </summary>
public enum Grade
{
	F, E, D, C, B, A, S
}

// ======================================
// Static

public enum Level
{
	WhackAMole,
	Football,
	DaMo,
	ShotZombie,
	Cups,
	Math,
	Nose,

	GlimpseMan,
	Cockroach,
	Vegetable,
	Balance,
	Sushi,
	F5,
	BombBurning,
	Monalisa,

	Emoji,
	OneTo16,
	HoldButton,
	Color,
	Dice,
	ShootCan,
	FishBall,
	Battery,

	Tissue,
	PushUp,
	SaveMoney,
	CarAndTurtle,
	SausageStick,
	CarRush,
	Hopscotch,
	EyeTest,

	Hamburger,
	MusicTap,
	GhostLeg,
	Clock12,
	Neurasthenia,
	FindDifferences,

	BoxClear,
	Piano,

	/// <summary>
	/// None is set to 1000, clear of the sequential values from 0 given to the levels above.
	/// </summary>
	None = 1000
}
