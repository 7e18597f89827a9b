namespace GoogleMobileAds.Common
{
	using System;

	using GoogleMobileAds.Api;

	using UnityEngine;

	// Defines a interface for ad loader clients.
	internal interface IAdLoaderClient
	{
		event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		/// <summary>
		/// Raised when a custom native template ad has loaded.
		/// </summary>
		event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

		void LoadAd(AdRequest request);
	}
}
