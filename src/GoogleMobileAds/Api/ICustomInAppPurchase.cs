namespace GoogleMobileAds.Api
{
	/// <summary>
	/// A custom in-app purchase whose outcome is reported back to the ad.
	/// </summary>
	public interface ICustomInAppPurchase
	{
		string ProductId { get; }

		/// <summary>
		/// Reports the purchase outcome back to the ad as a PurchaseResolutionType.
		/// </summary>
		void RecordResolution(PurchaseResolutionType resolution);
	}
}
