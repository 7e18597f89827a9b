namespace GoogleMobileAds.Api
{
	/// <summary>
	/// The positions of an ad on the device's screen.
	/// </summary>
	public enum AdPosition
	{
		/// <summary>
		/// Top that is horizontally centered.
		/// </summary>
		Top,

		/// <summary>
		/// Bottom that is horizontally centered.
		/// </summary>
		Bottom,

		/// <summary>
		/// The top left of the screen.
		/// </summary>
		TopLeft,

		/// <summary>
		/// The top right of the screen.
		/// </summary>
		TopRight,

		/// <summary>
		/// The bottom left of the screen.
		/// </summary>
		BottomLeft,

		/// <summary>
		/// The bottom right of the screen.
		/// </summary>
		BottomRight,

		/// <summary>
		/// The center of the screen.
		/// </summary>
		Center
	}
}
