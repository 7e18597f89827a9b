namespace AnimationOrTween
{
	/// <summary>
	/// Direction that the animation will play.
	/// </summary>
	public enum Direction
	{
		/// <summary>
		/// Reverse is -1, Toggle is 0 and Forward is 1. The sign gives the play direction.
		/// </summary>
		Reverse = -1,
		Toggle,
		Forward,
	}
}
