// Stands in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): BannerView,
// InterstitialAd, AdRequest and its Builder, AdSize, and the event-args types that the
// plug-in's GoogleMobileAds.Common interfaces name. No ad is fetched: LoadAd raises OnAdLoaded
// at once. A shown interstitial opens and is closed at once. Static records (BannerView.IsShowing,
// BannerView.ShownCount, InterstitialAd.ShowCount) tell tests what the player would have seen.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		private AdRequest()
		{
		}

		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);
		public static readonly AdSize SmartBanner = new AdSize(0, 0, true);

		private AdSize(int width, int height, bool isSmartBanner)
		{
			Width = width;
			Height = height;
			IsSmartBanner = isSmartBanner;
		}

		public AdSize(int width, int height) : this(width, height, false)
		{
		}

		public int Width { get; private set; }

		public int Height { get; private set; }

		public bool IsSmartBanner { get; private set; }
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class CustomNativeEventArgs : EventArgs
	{
	}

	public class BannerView
	{
		/// <summary>The banner on screen now, or null.</summary>
		private static BannerView showing;

		/// <summary>Times any banner was shown (Show on a banner not already showing).</summary>
		public static int ShownCount { get; private set; }

		/// <summary>Whether a banner is on screen.</summary>
		public static bool IsShowing
		{
			get { return showing != null; }
		}

		/// <summary>For tests: clears the records.</summary>
		public static void ResetRecords()
		{
			showing = null;
			ShownCount = 0;
		}

		private bool destroyed;

		public event EventHandler<EventArgs> OnAdLoaded;

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public event EventHandler<EventArgs> OnAdOpening;

		public event EventHandler<EventArgs> OnAdClosed;

		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			AdUnitId = adUnitId;
			Size = adSize;
			Position = position;
			// A new banner is shown as soon as it has loaded, as the plug-in does.
			Visible = true;
		}

		public string AdUnitId { get; private set; }

		public AdSize Size { get; private set; }

		public AdPosition Position { get; private set; }

		public bool Visible { get; private set; }

		public bool Loaded { get; private set; }

		public void LoadAd(AdRequest request)
		{
			if (destroyed)
			{
				return;
			}
			Loaded = true;
			if (Visible)
			{
				Show();
			}
			if (OnAdLoaded != null)
			{
				OnAdLoaded(this, EventArgs.Empty);
			}
		}

		public void Show()
		{
			if (destroyed)
			{
				return;
			}
			Visible = true;
			if (Loaded && showing != this)
			{
				showing = this;
				ShownCount++;
				Console.WriteLine("[Banner] shown: " + AdUnitId);
			}
		}

		public void Hide()
		{
			Visible = false;
			if (showing == this)
			{
				showing = null;
				Console.WriteLine("[Banner] hidden: " + AdUnitId);
			}
		}

		public void Destroy()
		{
			Hide();
			destroyed = true;
		}
	}

	public class InterstitialAd
	{
		/// <summary>Times any interstitial was shown.</summary>
		public static int ShowCount { get; private set; }

		/// <summary>For tests: clears the record.</summary>
		public static void ResetRecords()
		{
			ShowCount = 0;
		}

		private bool loaded;
		private bool destroyed;

		public event EventHandler<EventArgs> OnAdLoaded;

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public event EventHandler<EventArgs> OnAdOpening;

		public event EventHandler<EventArgs> OnAdClosed;

		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public InterstitialAd(string adUnitId)
		{
			AdUnitId = adUnitId;
		}

		public string AdUnitId { get; private set; }

		public void LoadAd(AdRequest request)
		{
			if (destroyed)
			{
				return;
			}
			loaded = true;
			if (OnAdLoaded != null)
			{
				OnAdLoaded(this, EventArgs.Empty);
			}
		}

		public bool IsLoaded()
		{
			return loaded && !destroyed;
		}

		/// <summary>
		/// Shows a loaded ad: counts it, raises OnAdOpening, then OnAdClosed as the player
		/// dismisses it. A shown ad is used up.
		/// </summary>
		public void Show()
		{
			if (!IsLoaded())
			{
				return;
			}
			loaded = false;
			ShowCount++;
			Console.WriteLine("[Interstitial] " + AdUnitId);
			if (OnAdOpening != null)
			{
				OnAdOpening(this, EventArgs.Empty);
			}
			if (OnAdClosed != null)
			{
				OnAdClosed(this, EventArgs.Empty);
			}
		}

		public void Destroy()
		{
			destroyed = true;
			loaded = false;
		}
	}
}
