/*
 * Runs the main menu screen. On start it resets the background music, jumps straight to the shop
 * when the shared GameUtil singleton's flag asks for it, and sets the login button's sprite. Each
 * button handler plays a click sound, then hands navigation or tracking to GameUtil. The Facebook
 * button either logs out and shows a dialog at once, or hands this menu to the Facebook controller
 * and starts a login. LoginCallback shows a success or failure dialog for Facebook or Sina Weibo,
 * then refreshes the button.
 */
using UnityEngine;

public class GUIMainMenu : MonoBehaviour {

	public GUISettings guiSettings;
	public GUIShop guiShop;
	public GUIGlobalLeaderBoard guiGlobalLeaderBoard;
	public GameObject guiLoading;
	public UISprite imgFacebook;
	public AudioClip commonBGM;

	/// <summary>
	/// Set in Awake, so it is ready before Start and any button handler runs.
	/// </summary>
	private GameUtil gameUtil;
	
	void Awake () {
		gameUtil = GameUtil.GetInstance();
	}

	// Use this for initialization
	void Start ()
	{
		AudioUtil.GetInstance().ResetBGMusicClip(commonBGM);
		if (gameUtil.isGoingToShop) {
			// The flag is cleared before navigating so that a later return to this menu does not
			// send the player to the shop again.
			gameUtil.isGoingToShop = false;
			gameUtil.GoToPage (gameObject, guiShop.gameObject);
		}
		
		RefreshFacebookButton();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Releasing Escape on this screen quits the whole application.
		if (Input.GetKeyUp (KeyCode.Escape)) {
			Application.Quit();
		}
	}

	public void RefreshFacebookButton() {
		string loginBtnName;
		string logoutBtnName;
		
		Localization localization = Localization.instance;
		string currentLang = localization.currentLanguage;
		// ZH-CN reuses the ZH-HK sprites, and any unlisted language falls back to the EN-US names.
		switch (currentLang) {
		case "EN-US":
			loginBtnName = "txt_facebook_login";
			logoutBtnName = "txt_facebook_logout";
			break;
		case "ZH-HK":
			loginBtnName = "txt_facebook_login_ZH-HK";
			logoutBtnName = "txt_facebook_logout_ZH-HK";
			break;
		case "ZH-CN":
			loginBtnName = "txt_facebook_login_ZH-HK";
			logoutBtnName = "txt_facebook_logout_ZH-HK";
			break;
		default:
			loginBtnName = "txt_facebook_login";
			logoutBtnName = "txt_facebook_logout";
			break;
		}

		// RefreshFacebookButton is public, so it fetches the singleton again in case it is called
		// before Awake has run.
		if (gameUtil == null) {
			gameUtil = GameUtil.GetInstance();
		}
		// A session on either Facebook or Sina Weibo shows the logout sprite.
		if (gameUtil.HasLoggedInFacebook() || gameUtil.HasLoggedInSinaWeibo()) {
			imgFacebook.spriteName = logoutBtnName;
		} else {
			imgFacebook.spriteName = loginBtnName;
		}
	}

	void BtnPlayClicked() {
		AudioUtil.GetInstance ().PlayButtonClickedSound ();

		gameUtil.GoToSelectionPage (gameObject, guiLoading, false, false, false);
	}

	void BtnPlay2Clicked() {
		AudioUtil.GetInstance ().PlayButtonClickedSound ();
		
		// Differs from BtnPlayClicked only in the fourth argument, which is true here.
		gameUtil.GoToSelectionPage (gameObject, guiLoading, false, true, false);
	}
	
	void BtnSettingsClicked() {
		AudioUtil.GetInstance ().PlayButtonClickedSound ();

		gameUtil.GoToPage (gameObject, guiSettings.gameObject);
	}

    void BtnFacebookClicked() {
        AudioUtil.GetInstance().PlayButtonClickedSound();
        Localization localization = Localization.instance;

        if (gameUtil.HasLoggedInFacebook()) {
            gameUtil.TrackEvent("Main Menu - Facebook Logout", null);
            FacebookController fbController = gameUtil.GetFacebookController();
            if (fbController != null) {
                fbController.Logout();
            }
            // Refreshed before the dialog opens, so the sprite already shows the logged-out state.
            RefreshFacebookButton();

            string[] buttons = { localization.Get("ok")};
            var logoutMessage = localization.Get("fb_logout_success");
            NativeDialogs.Instance.ShowMessageBox("Facebook", logoutMessage, buttons, true, delegate(string button) { });
        } else {
            FacebookController fbController = gameUtil.GetFacebookController();
            if (fbController != null) {
                // The menu is registered with the controller before Login is called.
                fbController.SetReferences(this, null, null, true);
                fbController.Login();
            }
            gameUtil.TrackEvent("Main Menu - Facebook login", null);
        }
	}
	
	public void LoginCallback(bool success, bool isFacebook) {
		Localization localization = Localization.instance;
		
		string[] buttons = { localization.Get("ok")};
		string message = string.Empty;
		string title = string.Empty;
		if (isFacebook) {
			title = "Facebook";
			message = localization.Get("fb_login_success");
			if (!success) {
				message = localization.Get("fb_login_fail");
			}

		} else {
			title = localization.Get("sina_weibo");
			message = localization.Get("sw_login_success");
			if (!success) {
				message = localization.Get("sw_login_fail");
			}
		}
		// The empty delegate means closing the dialog triggers nothing further.
		NativeDialogs.Instance.ShowMessageBox(title, message, buttons, true, delegate(string button) { });
		RefreshFacebookButton();
	}

	void BtnShopClicked() {
		AudioUtil.GetInstance ().PlayButtonClickedSound ();
		gameUtil.TrackEvent ("Main Menu - Shop Button Clicked", null);

		gameUtil.GoToPage (gameObject, guiShop.gameObject);
	}

	void BtnLeaderboardClicked() {
		AudioUtil.GetInstance ().PlayButtonClickedSound ();
		
		gameUtil.GoToPage (gameObject, guiGlobalLeaderBoard.gameObject);
	}
}
