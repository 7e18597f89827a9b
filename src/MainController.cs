/*
 * Runs app startup. Awake sets a 60 fps target, fetches the GameUtil and APIUtil singletons and
 * keeps the screen awake. Start sets language and audio, then starts staggered coroutines for
 * analytics, local notifications, device and GCM registration, score loading, update checks, ads
 * and products. Start relies on apiUtil, which Awake sets because Unity runs Awake first. On quit,
 * the Android analytics session ends and the normal sleep setting comes back.
 */
using UnityEngine;
using System.Collections;

public class MainController : MonoBehaviour
{
	public UIFont fntReference;
	public UIFont fntDefault;
	public UIFont fntChinese;
	
	private FlurryAgent flurryAgent;
	private bool hasInitializedThings = false;
	
	private APIUtil apiUtil;
	private GameUtil gameUtil;
	
	void Awake()
	{
		Application.targetFrameRate = 60;
		
		InitializeThings();
		
		//Prevent Android device sleep
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	void InitializeThings()
	{
		// This runs from Awake and again on every resume from pause.
		if(!hasInitializedThings)
		{
			gameUtil = GameUtil.GetInstance();
			apiUtil = APIUtil.GetInstance();
		}
	}
	
	void Start()
	{
		// The cursor is hidden on every platform except the macOS editor.
		if(Application.platform != RuntimePlatform.OSXEditor)
		{
			Cursor.visible = false;
		}
		InitLanguage();
		InitAudioStatus();
		StartCoroutine(this.InitFlurry());
		StartCoroutine(this.InitNotifications());
		RegisterDevice();
		
		StartCoroutine(RegisterGCM());
		StartCoroutine(this.PreloadGameDataAndInitMixPanel());
		
		StartCoroutine(apiUtil.CheckUpdate()); //check update
		
		StartCoroutine(CacheAdsAndQueryProducts());
	}
	
	void OnApplicationPause(bool isPaused)
	{
		if(isPaused)
		{
		}
		else
		{
			InitializeThings();
		}
	}
	
	void OnApplicationQuit()
	{
		if(flurryAgent != null && Application.platform == RuntimePlatform.Android)
		{
			flurryAgent.onEndSession();
		}
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}
	
	//--------------------------------------------------------
	// Language
	//--------------------------------------------------------
	
	private void InitLanguage()
	{
		// The device language is read only on first run; once "lan" is saved, later launches only
		// set the saved language's font. Anything other than "tc" or "sc" gives EN-US.
		if(!PrefsUtil.HasKey("lan"))
		{
			string language = "EN-US";
			AndroidCommonPlugins androidCommonPlugins = AndroidCommonPlugins.GetInstance();
			// Init must run before GetLanguage.
			androidCommonPlugins.Init();
			
			string systemLanguage = androidCommonPlugins.GetLanguage();
			
			if(systemLanguage == "tc")
			{
				language = "ZH-HK";
				if(fntReference != null && fntChinese != null)
				{
					fntReference.replacement = fntChinese;
				}
			}
			else if(systemLanguage == "sc")
			{
				language = "ZH-CN";
				if(fntReference != null && fntChinese != null)
				{
					fntReference.replacement = fntChinese;
				}
			}
			
			Localization.instance.currentLanguage = language;            
			PrefsUtil.SaveValue("lan", language);
		}
		else
		{
			// The font replacement is not kept between launches, so a saved Chinese language
			// sets it again.
			string language = PrefsUtil.GetString("lan");
			if((language == "ZH-HK" || language == "ZH-CN") && fntReference != null && fntChinese != null)
			{
				fntReference.replacement = fntChinese;
			}
		}
	}
	
	//--------------------------------------------------------
	// Audio
	//--------------------------------------------------------
	
	private void InitAudioStatus()
	{
		AudioUtil audioUtil = AudioUtil.GetInstance();
		
		// Missing keys default to 1, which means on.
		audioUtil.isMusicOn = PrefsUtil.GetInt("imo", 1) == 1;
		audioUtil.isSoundEffectOn = PrefsUtil.GetInt("iso", 1) == 1;
		
		// However they were saved, both switches end up on, and a saved 0 is overwritten with 1.
		if(!audioUtil.isMusicOn)
		{
			audioUtil.isMusicOn = true;
			PrefsUtil.SaveValue("imo", 1);
		}
		if(!audioUtil.isSoundEffectOn)
		{
			Debug.Log("InitAudioStatus");
			audioUtil.isSoundEffectOn = true;
			PrefsUtil.SaveValue("iso", 1);
		}
		
		audioUtil.musicVolume = PrefsUtil.GetFloat("msv", 1f);
		audioUtil.soundEffectVolume = PrefsUtil.GetFloat("sev", 1f);
		
		AudioSource audioSource = GameObject.Find("Audio").GetComponent<AudioSource>();
		if(audioSource != null)
		{
			if(audioUtil.isMusicOn && !audioSource.isPlaying)
			{
				// Music plays at half the saved volume, so 0.8 gives 0.4. The volume is set only
				// while the source is not playing.
				audioSource.volume = audioUtil.musicVolume * 0.5f;
			}
		}
	}
	IEnumerator InitFlurry()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			if(flurryAgent == null)
			{
				flurryAgent = FlurryAgent.Instance;
			}
			flurryAgent.Init("YOUR_FLURRY_API_KEY");
			// Waits one second between Init and onStartSession.
			yield return new WaitForSeconds(1f);
			flurryAgent.onStartSession();
		}
	}
	
	private void RegisterDevice()
	{
		// The device is registered whenever the "red" flag is false or missing.
		bool deviceRegistered = PrefsUtil.GetBool("red", false);
		if(!deviceRegistered)
		{
			StartCoroutine(apiUtil.RegisterDevice());
		}
	}
	
	private IEnumerator PreloadGameDataAndInitMixPanel()
	{
		yield return new WaitForSeconds(0.7f);
		gameUtil.ReadGameScores();
	}
	
	private IEnumerator RegisterGCM()
	{
		yield return new WaitForSeconds(10f);
		// Waits 10 seconds, then skips GCM registration when the language is ZH-CN.
		if(Localization.instance.currentLanguage != "ZH-CN")
		{
			AndroidGCM androidGCM = AndroidGCM.GetInstance();
			if(androidGCM != null)
			{
				string serverPath = "http://message.example/pat_pat_battle/";
				androidGCM.SetServerPath(serverPath);
				androidGCM.RegisterGCM();
			}
		}
	}
	
	private IEnumerator CacheAdsAndQueryProducts()
	{
		// Ads start 1.5 seconds after Start, products at 2.5 seconds and the interstitial cache at
		// 3.5 seconds.
		yield return new WaitForSeconds(1.5f);
		
		AdsUtil.GetInstance().InitAds();
		yield return new WaitForSeconds(1f);

		//Query IAP products
		ShopUtil.GetInstance().InitProducts(false);
		yield return new WaitForSeconds(1f);

		//Cache first full screen ad
		AdsUtil.GetInstance().CacheInterstitial();
	}
	
	//--------------------------------------------------------
	// Notification
	//--------------------------------------------------------
	
	private IEnumerator InitNotifications()
	{
		yield return new WaitForSeconds(2f);
		int recievedCount = PrefsUtil.GetInt("rnc", 0);
		// Once the saved "rnc" count reaches 5, the plugin is no longer queried. Otherwise the
		// count is refreshed from the plugin and saved again.
		if(recievedCount < 5)
		{
			string message = "\uE114"+Localization.instance.Get("notifi_msg1")+"\uE022";
			AndroidGCM androidGCM = AndroidGCM.GetInstance();
			if(androidGCM != null)
			{
				recievedCount = androidGCM.GetLocalNotificationReceviedCount();
				PrefsUtil.SaveValue("rnc", recievedCount);
				if(recievedCount < 5)
				{
					if(recievedCount == 0)
					{
						// Counts 0 to 4 each schedule one notification with delays of 60*24 times
						// 1, 3, 7, 14 and 21, which are 1440, 4320, 10080, 20160 and 30240.
						androidGCM.AddLocalNotification(message, 60*24);
					}
					else if(recievedCount == 1)
					{
						androidGCM.AddLocalNotification(message, 60*24*3);
					}
					else if(recievedCount == 2)
					{
						androidGCM.AddLocalNotification(message, 60*24*7);
					}
					else if(recievedCount == 3)
					{
						androidGCM.AddLocalNotification(message, 60*24*14);
					}
					else if(recievedCount == 4)
					{
						androidGCM.AddLocalNotification(message, 60*24*21);
					}
				}
			}
		}
	}

	public void CacheInterstitialWithDelay()
	{
		StartCoroutine(AdsUtil.GetInstance().CacheInterstitialWithDelay());
	}
}
