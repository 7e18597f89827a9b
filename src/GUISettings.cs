/*
 * Runs the settings screen: music and sound-effect toggles and volume sliders, a language cycle,
 * credits, a privacy link and a return to the main menu. Each change updates AudioUtil or
 * Localization at once and is written to PrefsUtil under short keys. The background music source
 * is found by the object name Audio and adjusted directly. The on/off sprites depend on the
 * language, so resetOnOffName runs after a language change to pick matching sprite names and
 * redraw both toggles.
 */
using UnityEngine;

public class GUISettings : MonoBehaviour {

	public GUIMainMenu guiMainMenu;
	public AudioClip commonBGM;
	public UISprite imgMusicStatuc; 
	public UISprite imgSoundEffectStatus;
	public UISprite imgLanguage;
	public UIFont fntReference;
	public UIFont fntDefault;
	public UIFont fntChinese;
	/// <summary>
	/// Sprite names for the on/off indicators, set per language by resetOnOffName and used by both
	/// toggles.
	/// </summary>
	string imgOnName;
	string imgOffName;

	GameUtil gameUtil;
	AudioUtil audioUtil;

    public UIScrollBar scrollBarMusic;
    public UIScrollBar scrollBarSoundEffect;
    public UISprite spriteMusic;
    public UISprite spriteSoundEffect;

	/// <summary>
	/// Slider positions and fill sprites are set from AudioUtil's current volumes before the change
	/// handlers are attached.
	/// </summary>
	void Start () {
        gameUtil = GameUtil.GetInstance();
		audioUtil = AudioUtil.GetInstance();

		resetOnOffName();

		imgLanguage.spriteName = Localization.instance.currentLanguage;
        
        scrollBarMusic.scrollValue = audioUtil.musicVolume;
        spriteMusic.fillAmount = scrollBarMusic.scrollValue;
        scrollBarSoundEffect.scrollValue = audioUtil.soundEffectVolume;
        spriteSoundEffect.fillAmount = scrollBarSoundEffect.scrollValue;
        scrollBarMusic.onChange += updateMusicVolume;
        scrollBarSoundEffect.onChange += updateSoundEffectVolume;
    }
    
    /// <summary>
    /// Releasing Escape or Backspace acts like the home button.
    /// </summary>
    void Update() {
        if (Input.GetKeyUp(KeyCode.Escape) 
            || Input.GetKeyUp(KeyCode.Backspace) ) {
            BtnHomeClicked();
        }
    }

    /// <summary>
    /// The fill sprite mirrors the slider, and the value is saved under "msv" on every change.
    /// </summary>
    void updateMusicVolume(UIScrollBar ignored) {
        audioUtil.musicVolume = scrollBarMusic.scrollValue;
        spriteMusic.fillAmount = scrollBarMusic.scrollValue;
        PrefsUtil.SaveValue("msv", audioUtil.musicVolume);
        
        AudioSource bgAudio = GameObject.Find ("Audio").GetComponent<AudioSource> ();
        if (bgAudio != null && audioUtil.isMusicOn) {
            // Background music plays at half the slider value, for example a 0.8 slider gives 0.4.
            // While music is off the volume is applied when it is turned back on.
            bgAudio.volume = 0.5f * audioUtil.musicVolume;
        }
        
    }
    
    /// <summary>
    /// Stores the slider value and saves it under "sev"; unlike music, no audio source is adjusted
    /// here.
    /// </summary>
    void updateSoundEffectVolume(UIScrollBar ignored) {
        audioUtil.soundEffectVolume = scrollBarSoundEffect.scrollValue;
        spriteSoundEffect.fillAmount = scrollBarSoundEffect.scrollValue;
        PrefsUtil.SaveValue("sev", audioUtil.soundEffectVolume);
    }

	/// <summary>
	/// Any language other than the three listed falls back to the English sprites.
	/// </summary>
	void resetOnOffName() {
		Localization localization = Localization.instance;
		string currentLanguage = localization.currentLanguage;
		switch(currentLanguage) {
		case "EN-US":
			imgOnName = "txt_on";
			imgOffName = "txt_off";
			break;
		case "ZH-HK":
			imgOnName = "txt_on_ZH-HK";
			imgOffName = "txt_off_ZH-HK";
			break;
		case "ZH-CN" :
			imgOnName = "txt_on_ZH-CN";
			imgOffName = "txt_off_ZH-CN";
			break;
		default:
			imgOnName = "txt_on";
			imgOffName = "txt_off";
			break;
		}
		setOnOffBtn ();
	}

	void setOnOffBtn() {
		if (audioUtil.isMusicOn) {
			imgMusicStatuc.spriteName = imgOnName;
		} else {
			imgMusicStatuc.spriteName = imgOffName;
		}
		if (audioUtil.isSoundEffectOn) {
			imgSoundEffectStatus.spriteName = imgOnName;
		} else {
			imgSoundEffectStatus.spriteName = imgOffName;
		}
	}
	
	/// <summary>
	/// Saved as 1 or 0 under "imo". Turning music back on restarts commonBGM from its start at half
	/// the slider volume, the same factor updateMusicVolume uses.
	/// </summary>
	void BtnMusicClicked() {
		audioUtil.isMusicOn = !audioUtil.isMusicOn;
		int imo = 1;
		if (audioUtil.isMusicOn == false) {
			imo = 0;
		}
		PrefsUtil.SaveValue ("imo", imo);

		// Stop Music
		AudioSource bgAudio = GameObject.Find ("Audio").GetComponent<AudioSource> ();
		if (bgAudio != null) {
			if (audioUtil.isMusicOn) {
				imgMusicStatuc.spriteName = imgOnName;
                bgAudio.clip = commonBGM;
                bgAudio.volume = 0.5f * audioUtil.musicVolume;
                bgAudio.Play();
			} else {
				imgMusicStatuc.spriteName = imgOffName;
				bgAudio.Stop();
			}
		}
	}

	void BtnSoundEffectClicked() {
		audioUtil.isSoundEffectOn = !audioUtil.isSoundEffectOn;
		int iso = 1;
		if (audioUtil.isSoundEffectOn == false) {
			iso = 0;
		}
		PrefsUtil.SaveValue ("iso", iso);
		if (audioUtil.isSoundEffectOn) {
			imgSoundEffectStatus.spriteName = imgOnName;
		} else {
			imgSoundEffectStatus.spriteName = imgOffName;
		}
	}

	/// <summary>
	/// Cycles EN-US to ZH-HK to ZH-CN and back to EN-US; any other current value goes to EN-US.
	/// </summary>
	void BtnLanguageClicked() {
		// make touch sound
		audioUtil.PlayButtonClickedSound();

		Localization localization = Localization.instance;
		
		string lang = localization.currentLanguage;

		if (lang == "EN-US") {
			lang = "ZH-HK";
			// Labels that use fntReference switch to fntChinese for both Chinese variants and back
			// to fntDefault for English.
			fntReference.replacement = fntChinese;
		} else if (lang == "ZH-HK") {
			lang = "ZH-CN";
			fntReference.replacement = fntChinese;
		} else {
			lang = "EN-US";
			fntReference.replacement = fntDefault;
		}
		
		localization.currentLanguage = lang;
        
        imgLanguage.spriteName = lang;

		resetOnOffName ();

		// Saved under "lan", the key the leaderboard's share text reads to decide whether to put
		// spaces in the game name.
		PrefsUtil.SaveValue ("lan", lang);
		
		// init again
		GameDataUtil.GetInstance().InitGameDataList ();


        // Change Facebook Login text
        guiMainMenu.RefreshFacebookButton();
	}

	void BtnHomeClicked() {
		// make touch sound
		audioUtil.PlayButtonClickedSound();

		// go
		gameUtil.GoToPage (gameObject, guiMainMenu.gameObject);
	}

	void BtnCreditClicked() {
		// make touch sound
		audioUtil.PlayButtonClickedSound();

		// Shows fixed credit text in an OK-only dialog whose callback does nothing.
		Localization l = Localization.instance;
        
		string[] buttons = new string[] { l.Get ("ok") };
        string creditText = "Bluefield Games";
		NativeDialogs.Instance.ShowMessageBox ("Credit", creditText, buttons, true, delegate(string button) {
		});
	}

	/// <summary>
	/// ZH-HK and ZH-CN each open their own language variant of the privacy page; every other
	/// language opens the English one.
	/// </summary>
	void BtnPrivacyClicked() {
		// make touch sound
		audioUtil.PlayButtonClickedSound();

		string privacyLink = "https://api.quatevio.example/privacy_policy.php?app=ppb&lang=enus";
		if (Localization.instance.currentLanguage == "ZH-HK") {
			privacyLink = "https://api.quatevio.example/privacy_policy.php?app=ppb&lang=zhtw";
		} else if (Localization.instance.currentLanguage == "ZH-CN") {
			privacyLink = "https://api.quatevio.example/privacy_policy.php?app=ppb&lang=zhcn";
        }

		Application.OpenURL (privacyLink);
	}
}
