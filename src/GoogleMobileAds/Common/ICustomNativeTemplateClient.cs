namespace GoogleMobileAds.Common
{
	using System.Collections.Generic;

	using GoogleMobileAds.Api;

	// Defines an interface for custom native template clients.
	internal interface ICustomNativeTemplateClient
	{
		string GetTemplateId();

		/// <summary>
		/// key names an asset. GetAvailableAssetNames lists the names this ad has.
		/// </summary>
		byte[] GetImageByteArray(string key);

		List<string> GetAvailableAssetNames();

		string GetText(string key);

		void PerformClick(string assetName);

		void RecordImpression();
	}
}
