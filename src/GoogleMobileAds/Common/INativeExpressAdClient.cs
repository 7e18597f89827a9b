namespace GoogleMobileAds.Common
{
	using System;

	using GoogleMobileAds.Api;

	using UnityEngine;

	// Defines a common interface for Native Express Ad View.
	internal interface INativeExpressAdClient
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

		void CreateNativeExpressAdView(
			string adUnitId, AdSize adSize, AdPosition position);

		/// <summary>
		/// Places the view at x and y instead of at a preset AdPosition.
		/// </summary>
		void CreateNativeExpressAdView(string adUnitId, AdSize adSize, int x, int y);

		void LoadAd(AdRequest request);

		// Show the NativeExpressAdView
		void ShowNativeExpressAdView();

		// Hide the NativeExpressAdView 
		void HideNativeExpressAdView();

		// Destroy the NativeExpressAdView 
		void DestroyNativeExpressAdView();
	}
}
