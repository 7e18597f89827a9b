namespace GoogleMobileAds.Api
{
	/// <summary>
	/// The outcome of an in-app purchase.
	/// </summary>
	public enum PurchaseResolutionType
	{
		/// <summary>
		/// The explicit numbers fix each outcome's value regardless of the order of the members.
		/// </summary>
		Failure = 0,
		Success = 1,
		Cancelled = 2,
		InvalidProduct = 3
	}
}
