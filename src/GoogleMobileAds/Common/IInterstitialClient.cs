namespace GoogleMobileAds.Common
{
	using System;
	using GoogleMobileAds.Api;

	// Defines a common interface for interstitials.
	internal interface IInterstitialClient
	{
		/// <summary>
		/// These events report a load that succeeded or failed, the interstitial opening or
		/// closing, and the user leaving the app. They use the common EventHandler signature.
		/// </summary>
		event EventHandler<EventArgs> OnAdLoaded;

		event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		event EventHandler<EventArgs> OnAdOpening;

		event EventHandler<EventArgs> OnAdClosed;

		event EventHandler<EventArgs> OnAdLeavingApplication;

		// Create an interstitial ad and load it
		void CreateInterstitialAd(string adUnitId);

		// Loads the ad with the request
		void LoadAd(AdRequest request);

		// Returns whether an interstitial ad is loaded.
		bool IsLoaded();

		// Shows the interstitial ad
		void ShowInterstitial();

		// Destroy the interstitial ad
		void DestroyInterstitial();
	}
}
