namespace GoogleMobileAds.Common
{
	using System;

	using GoogleMobileAds.Api;

	using UnityEngine;

	// Defines a common interface for banner objects.
	internal interface IBannerClient
	{
		/// <summary>
		/// These events report a load that succeeded or failed, the ad opening or closing, and the
		/// user leaving the app.
		/// </summary>
		event EventHandler<EventArgs> OnAdLoaded;

		event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		event EventHandler<EventArgs> OnAdOpening;

		event EventHandler<EventArgs> OnAdClosed;

		event EventHandler<EventArgs> OnAdLeavingApplication;

		void CreateBannerView(
			string adUnitId, AdSize adSize, AdPosition position);

		/// <summary>
		/// Places the banner at x and y instead of at a preset AdPosition.
		/// </summary>
		void CreateBannerView(
			string adUnitId, AdSize adSize, int x, int y);

		void LoadAd(AdRequest request);

		// Show the Banner Ad
		void ShowBannerView();

		// Hide the Banner Ad 
		void HideBannerView();

		// Destroy the banner ad 
		void DestroyBannerView();
	}
}
