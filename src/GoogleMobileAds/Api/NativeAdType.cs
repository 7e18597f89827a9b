namespace GoogleMobileAds.Api
{
	/// <summary>
	/// The kinds of native ads that can be requested.
	/// </summary>
	public enum NativeAdType
	{
		/// <summary>
		/// Custom template is the only kind listed, and it has the value 0.
		/// </summary>
		CustomTemplate = 0
	}
}
