/*
 * Drives Google Mobile Ads banners and interstitials through a single shared instance. GetInstance
 * runs Init once; Init turns ads on unless the "dsa" preference is set to something other than 1,
 * and uses the screen diagonal to choose tablet or phone ad units. The banner is created lazily
 * and hasBannerAdsInited tracks it. Interstitials follow a cycle: CacheInterstitial loads one, its
 * load event hides the banner unless isAdsPage is set, its close event has MainController cache
 * the next one after a delay, and ShowInterstitial limits display to once per three minutes.
 */
using UnityEngine;
using System.Collections;
using System;

public class AdsUtil {
	#region Singleton
	private static AdsUtil instance;
	public AdsUtil() {}
	public static AdsUtil GetInstance(){
		if (instance == null){
			instance = new AdsUtil();
			instance.Init();
		}
		return instance;
	}
	#endregion

	public bool displayAds;
	public bool isAdsPage;
	private GoogleMobileAds.Api.BannerView bannerView;
	private GoogleMobileAds.Api.InterstitialAd interstitialAd;
	private DateTime lastDisplayTime = DateTime.MinValue;
	private bool isTablet;
	private bool hasBannerAdsInited = false;


	private void Init() {
		displayAds = (PrefsUtil.GetInt("dsa", 1, true) == 1);
		float screenSizeX = Mathf.Pow(Screen.width  / Screen.dpi, 2);
		float screenSizeY = Mathf.Pow(Screen.height / Screen.dpi, 2);
		// Computes the diagonal in inches from pixel size and dpi. For example, 1080x1920 at 440
		// dpi gives about 2.45 and 4.36 inches, a diagonal of about 5.0, so the device counts as a
		// phone.
		float screenInches = Mathf.Sqrt( screenSizeX + screenSizeY);
		isTablet = screenInches > 6.5f;
	}
	
	public void DisplayBannerAds() {
		if (displayAds) {
			if (!hasBannerAdsInited) {
				CreateBannerAds();
			}
			ShowBannerAds();
		}
	}

	private GoogleMobileAds.Api.AdRequest CreateAdRequest() {
		return new GoogleMobileAds.Api.AdRequest.Builder().Build();
	}

	public void InitAds() {

	}

	#region Banner
	private void CreateBannerAds() {
		if (isTablet) {
			bannerView = new GoogleMobileAds.Api.BannerView(
				"YOUR_TABLET_BANNER_AD_UNIT_ID",
				GoogleMobileAds.Api.AdSize.SmartBanner,
				GoogleMobileAds.Api.AdPosition.Top);
		}else {
			bannerView = new GoogleMobileAds.Api.BannerView(
				"YOUR_PHONE_BANNER_AD_UNIT_ID",
				GoogleMobileAds.Api.AdSize.SmartBanner,
				GoogleMobileAds.Api.AdPosition.Top);
		}
		bannerView.LoadAd(CreateAdRequest());
		hasBannerAdsInited = true;
	}
	
	private void ShowBannerAds() {
		if (bannerView != null) {
			bannerView.Show();
		}
	}
	
	public void HideBannerAds() {
		if (hasBannerAdsInited) {
			if (bannerView != null) {
				bannerView.Hide();
			}
		}
	}
	
	public void DestroyBannerAds() {
		if (hasBannerAdsInited) {
			if (bannerView != null) {
				bannerView.Destroy();
			}
			// Clearing the flag makes the next DisplayBannerAds build and load a fresh banner.
			hasBannerAdsInited = false;
		}
	}
	#endregion

	#region Interstitial
	public void CacheInterstitial() {
		if (displayAds) {
			// Each call replaces any existing interstitial, so calling it again simply reloads.
			if (interstitialAd != null) {
				// Handlers are taken off the old ad and it is destroyed before it is replaced, so a
				// discarded ad cannot fire callbacks or keep its native resources.
				interstitialAd.OnAdLoaded -= InterstitialLoaded;
				interstitialAd.OnAdClosed -= InterstitialClosed;
				interstitialAd.Destroy();
			}
			if (isTablet) {
				interstitialAd = new GoogleMobileAds.Api.InterstitialAd("YOUR_TABLET_INTERSTITIAL_AD_UNIT_ID");
			}else {
				interstitialAd = new GoogleMobileAds.Api.InterstitialAd("YOUR_PHONE_INTERSTITIAL_AD_UNIT_ID");
			}
			if (interstitialAd != null) {
				interstitialAd.OnAdLoaded += InterstitialLoaded;
				interstitialAd.OnAdClosed += InterstitialClosed;
			}
			if (interstitialAd != null) {
				interstitialAd.LoadAd(new GoogleMobileAds.Api.AdRequest.Builder().Build());
			}
		}
	}

	/// <summary>
	/// Waits five seconds before loading the next interstitial.
	/// </summary>
	public IEnumerator CacheInterstitialWithDelay() {
		yield return new WaitForSeconds(5f);
		CacheInterstitial();
	}

	public void InterstitialLoaded(object sender, EventArgs e) {
		if (!isAdsPage) {
			HideBannerAds();
		}
	}
	
	public void InterstitialClosed(object sender, EventArgs e) {
		MainController mainController = GameUtil.GetInstance().GetMainController();
		if (mainController != null) {
			mainController.CacheInterstitialWithDelay();
		}
	}

	public void ShowInterstitial() {
		if (displayAds) {
			// The first call only starts the timer, set one hour back, and shows nothing. Any
			// later call after at least three minutes resets the timer, even when no ad is loaded
			// yet, and shows the ad if it is ready.
			if (lastDisplayTime == DateTime.MinValue) {
				lastDisplayTime = System.DateTime.Now.AddHours(-1);
			} else {
				TimeSpan diff = System.DateTime.Now - lastDisplayTime;
				float minutesPassed = (float) diff.TotalMinutes;
				if (minutesPassed >= 3) {
					lastDisplayTime = System.DateTime.Now;
					if (interstitialAd != null) {
						if (interstitialAd.IsLoaded()) {
							interstitialAd.Show();
						}
					}
				}
			}
		}
	}
	#endregion
}
