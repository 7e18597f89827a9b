namespace AnimationOrTween
{
	/// <summary>
	/// This enum is use when animation finishes.
	/// </summary>
	public enum DisableCondition
	{
		/// <summary>
		/// If this is set, the animation will be disabled when it's done playing in direction of the animation's start.
		/// </summary>
		DisableAfterReverse = -1,

		/// <summary>
		/// Do not disable the animation when it's done.
		/// </summary>
		DoNotDisable = 0,

		/// <summary>
		/// If this is set, the animation will be disabled when it's done playing forward.
		/// </summary>
		DisableAfterForward = 1,
	}
}
