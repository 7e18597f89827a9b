namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Allows app to specify gender in the ad request.
	/// </summary>
	public enum Gender
	{
		/// <summary>
		/// Default unknown gender value.
		/// </summary>
		Unknown,

		/// <summary>
		/// Gender value for male. 
		/// </summary>
		Male,

		/// <summary>
		/// Gender value for female.
		/// </summary>
		Female
	}
}
