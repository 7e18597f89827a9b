namespace AnimationOrTween
{
	/// <summary>
	/// This enum is used when the game object is hidden.
	/// </summary>
	public enum EnableCondition
	{
		/// <summary>
		/// DoNothing is 0, which is the value of an unset field.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
