/*
 * Drives the result leaderboard screen. On start it fills in the global top record, the player's
 * score and picture, and then either builds the friend ranking through APIUtil or, when no friend
 * IDs exist, may prompt for Facebook login. Friend rows are instantiated into the grid, and the
 * player's own row is slotted among them by comparing scores; the comparison is reversed when the
 * level's GameData says a smaller score wins. Sharing runs as a chain of Facebook callbacks:
 * permission lookup, an optional publish-permission login, the feed post, then a result dialog.
 * Leaving the screen may first show a rate dialog, whose callback finishes the navigation chosen
 * by isGotoMainMenuAfterRateNow.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;

public class GUIResultLeaderboard : MonoBehaviour {

	/// <summary>
	/// Passed to GameUtil's page-change calls when leaving through GoToMainMenu or
	/// GoToGameNamePage.
	/// </summary>
	public GameObject guiLoading;

	public UILabel lblRank1Name;
	public UILabel lblRank1Score;

	public UILabel lblMyScore;
	public UILabel lblMyRank;

	public UITexture imgMyPicture;
	
	public UIDraggablePanel friendList;
	public UIGrid GUIGridFriendUIGrid;

	public GameObject rankItemPrefab;
	/// <summary>
	/// Placeholder row for friends; GetFriendScoreList hides it once friend scores are being
	/// fetched.
	/// </summary>
	public GameObject rankItemUnknownFriend;
	/// <summary>
	/// The player's own row; DisplayFriendScoreList renames it with the same two-digit position
	/// scheme used for friend rows.
	/// </summary>
	public GameObject rankItemMe;
	/// <summary>
	/// Shows "?" plus the score unit when the player is not logged into Facebook and the language
	/// is not Simplified Chinese.
	/// </summary>
	public UILabel lblUnknownFriendScore;
	public GameObject btnFacebookLogin;

	/// <summary>
	/// Fallback picture for the player and for friends that have no ID to load a picture by.
	/// </summary>
	public Texture2D imgPhoto;

	GameUtil gameUtil;
    APIUtil apiUtil;
    
	AudioSource bgAudio;

	/// <summary>
	/// Read by the rate dialog's callback: true continues to the main menu, false to the game name
	/// page.
	/// </summary>
	bool isGotoMainMenuAfterRateNow;
    public GameObject ImgFB;
    public GameObject ImgLeaderboard;


	/// <summary>
	/// Caches the singletons here so Start and every later callback can use them without looking
	/// them up again.
	/// </summary>
	void Awake () {
		gameUtil = GameUtil.GetInstance();
        apiUtil = APIUtil.GetInstance();
	}

	void Start () {
		// Read before the login prompt below sets isShowedFacebookDialog, so the ad check matches
		// the visit on which that prompt may open.
		bool isLoginPromptVisit = !gameUtil.GetGameUtilIsPlayed(gameUtil.gameList[1]) && !gameUtil.isShowedFacebookDialog;
		// load global top record
		DisplayGlobalTopRecord ();
		// display my score
		lblMyScore.text = gameUtil.GetScoreString (gameUtil.gameScore);
		// my go photo from device
		DisplayMyPhoto ();
		// fb or weibo
		if (gameUtil.friendIDList != null && gameUtil.friendIDList.Count > 0) {
			// fetch from API
			GetFriendScoreList();
            
            // Add Sharing Facebook Dialog
            // Only logged in and S 
            if (gameUtil.HasLoggedInFacebook() && gameUtil.grade == Grade.S && gameUtil.isNewRecord)
            {
                // Marking the dialog as shown here also makes isLoginPromptVisit false on later
                // visits while the flag stays set, so those visits get the interstitial.
                gameUtil.isShowedFacebookDialog = true;
                Localization l = Localization.instance;
                string Share_Str = l.Get("Dialog_leaderboard_facebook_share_btn_share");
                string Title_Str = l.Get("Dialog_leaderboard_facebook_share_title");
                string Message_Str = l.Get("Dialog_leaderboard_facebook_share");
                
                string[] buttons = new string[] { l.Get("no"), Share_Str };
                // The callback receives the pressed button's label, so sharing is matched against
                // the second entry; the "no" button only closes the dialog.
                NativeDialogs.Instance.ShowMessageBox(Title_Str, Message_Str, buttons, true, delegate(string button) {
                    if (button == buttons[1]) {
                        BtnFBShareClicked();
                    } 
                });
            }

		} else
		{
			// Outside this branch, the unknown-friend placeholder keeps its existing text and no
			// login prompt opens.
			if(gameUtil.HasLoggedInFacebook() == false && gameUtil.IsSimpliedChinese() == false)
			{
                // Change to question mark
				lblUnknownFriendScore.text = "?"+gameUtil.gameScoreUnit;

                if (gameUtil.HasLoggedInFacebook() == false && gameUtil.IsSimpliedChinese() == false)
                {
                    // The login prompt opens at most once while isShowedFacebookDialog stays set,
                    // and only while the gameList[1] entry has not been played.
                    if (!gameUtil.GetGameUtilIsPlayed(gameUtil.gameList[1]) && !gameUtil.isShowedFacebookDialog)
                    {
                        // Add Facebook Pop Up
                        gameUtil.isShowedFacebookDialog = true;
                        Localization l = Localization.instance;
                        string Login_Str = l.Get("Dialog_leaderboard_facebook_btn_login");
                        string Title_Str = l.Get("Dialog_leaderboard_facebook_title");
                        string Message_Str = l.Get("Dialog_leaderboard_facebook");
                        
                        string[] buttons = new string[] { l.Get("no"), Login_Str };
						NativeDialogs.Instance.ShowMessageBox(Title_Str, Message_Str, buttons, true, delegate(string button) {
                            if (button == buttons[1])
                            {
                                // Same label match as the share prompt: only the second button
                                // starts the login.
                                BtnFacebookLoginClicked();
                            }
						});
                    }
                }
			}
		}

        // isLoginPromptVisit holds on any visit meeting the played-and-flag condition, even when
        // the prompt itself did not open because friends exist, Facebook is logged in or the
        // language is Simplified Chinese; the interstitial is skipped on all such visits.
        if (isLoginPromptVisit) 
        { }
        else
        {
            // Show Interstitial Ad
            AdsUtil.GetInstance().ShowInterstitial();
        }
	
	}

	/// <summary>
	/// Releasing Escape or Backspace acts like the main-menu button, including its rate-dialog
	/// check.
	/// </summary>
	void Update() {
		if (Input.GetKeyUp(KeyCode.Escape) 
		    || Input.GetKeyUp(KeyCode.Backspace) ) {
			BtnMainMenuClicked();
		}
	}

	/// <summary>
	/// When rankGlobal is null the top-record labels keep whatever text they already had.
	/// </summary>
	public void DisplayGlobalTopRecord() {
		if (gameUtil.rankGlobal != null) {
			RankItem p = gameUtil.rankGlobal;
			lblRank1Name.text = p.Nickname;
			lblRank1Score.text = gameUtil.GetScoreString (p.Score);
		}
	}
	
	/// <summary>
	/// Chooses the player's picture in order: Facebook ID, then Weibo ID, then imgPhoto. For each
	/// ID, an image already cached on the device is loaded before any download is tried.
	/// </summary>
	void DisplayMyPhoto() {
		// Weibo Id
		string facebookId = gameUtil.GetFacebookID ();
		string sinaWeiboId = gameUtil.GetSinaWeiboID();


		// now, facebook logged in, weibo not
		if (facebookId != null && !string.Empty.Equals(facebookId)) {
			// get from file
			if (apiUtil.IsImageExist (facebookId)) {
				StartCoroutine(apiUtil.LoadImageFromFile (imgMyPicture, facebookId));
			}
			// get from internet
			else {
				// Without an active SDK login the picture cannot be requested, so the default
				// image is used even though a Facebook ID is stored.
				if (FB.IsLoggedIn) {
					FB.API("/me/picture", HttpMethod.GET, this.GetMyFBPictureCallback);
				} else {
					// use the native phone
					imgMyPicture.mainTexture = imgPhoto;
				}
			}
		// now, weibo logged in
		} else if(sinaWeiboId != null && !string.Empty.Equals(sinaWeiboId)) {

			// The Weibo ID is passed through SetSinaWeiboIdForDB before being used as the cache
			// key, and that same derived key is handed to the download call.
			if (apiUtil.IsImageExist (apiUtil.SetSinaWeiboIdForDB (sinaWeiboId))) {
				StartCoroutine(apiUtil.LoadImageFromFile (imgMyPicture, apiUtil.SetSinaWeiboIdForDB(sinaWeiboId)));
			}
			// get from internet
			else {
                string url = apiUtil.GetMySinaWeiboProfileImageUrl();
                if(url != string.Empty)
                    StartCoroutine(apiUtil.LoadSWImageFromInternet (imgMyPicture, apiUtil.SetSinaWeiboIdForDB(sinaWeiboId), url));
				else
					// use the native phone
					imgMyPicture.mainTexture = imgPhoto;
			}
		} else {
			// use the same image as other friends
            imgMyPicture.mainTexture = imgPhoto;
        }
		
	}
	
	/// <summary>
	/// On success the texture is shown and saved under the Facebook ID, so the next DisplayMyPhoto
	/// finds it in the cache; on error it is only logged and the picture stays as it was.
	/// </summary>
	void GetMyFBPictureCallback(IGraphResult result) {
		if (result.Error != null) {
			Debug.Log(result.Error);
		} else {
			imgMyPicture.mainTexture = result.Texture;
			apiUtil.SaveTextureToFile(result.Texture, gameUtil.GetFacebookID());
		}
	}
	
	public void GetFriendScoreList() {
		rankItemUnknownFriend.SetActive (false);
        // Hiding the button here stops a second login from being started while the friend list is
        // in use.
        btnFacebookLogin.SetActive(false);	// (Cannot press facebook login again)

        StartCoroutine(APIUtil.GetInstance().GetFriendsScoreList(this, null, -1));
	}
	
	/// <summary>
	/// Instantiates one row per friend under the grid and works out the player's place. Each row's
	/// GameObject name is its two-digit position and its LblRank text is its rank number; friends
	/// placed after the player move down one place. A null or empty list changes nothing, including
	/// the panel's enabled state.
	/// </summary>
	public void DisplayFriendScoreList(List<RankItem> rankItemList) {
		// reorder, clear all
		if (rankItemList !=null && rankItemList.Count > 0) {

            friendList.enabled = true;

            UILabel lbl;
            string facebookId = string.Empty;

            bool isLoggedInSinaWeibo = gameUtil.HasLoggedInSinaWeibo();

            GameDataUtil gameDataUtil = GameDataUtil.GetInstance();
            GameData gameData = gameDataUtil.gameDataList[(int)gameUtil.gameLevel];

            // Despite its name, this flag becomes true once the player's rank has been written.
            // The first friend not strictly ahead of the player sets it, and later rows check it
            // so the player's rank is not written again.
            bool isSameRanking = false;
            for(int i=0; i<rankItemList.Count; i++) {
                GameObject rankItem = (GameObject)Instantiate(rankItemPrefab); 
                rankItem.transform.parent = GUIGridFriendUIGrid.transform;
                rankItem.transform.localScale = new Vector3(rankItemPrefab.transform.localScale.x, rankItemPrefab.transform.localScale.y, rankItemPrefab.transform.localScale.z);

                // Worked example with bigger scores winning, friend scores 900, 700, 500 and a
                // player score of 600: rows 01 and 02 go to 900 and 700. At 500 the player takes
                // name 03 and rank 3, and the 500 row becomes 04 with rank 4.
                if (gameData.biggerScoreIsHigher) {

                    if (gameUtil.gameScore < rankItemList[i].Score) {
                        // D2 pads the position to two digits, for example 01, so the names compare
                        // in numeric order as strings up to 99.
                        rankItem.name = String.Format ("{0:D2}", i + 1);

                        facebookId = rankItemList[i].FacebookId;
                        UILabel[] lbls = rankItem.GetComponentsInChildren<UILabel> ();
                        if (lbls != null) {
                            for (int j = 0; j < lbls.Length; j++) {
                                lbl = lbls [j];
                                if (lbl.name == "LblName") {
                                    lbl.text = rankItemList[i].Nickname;
                                } else if (lbl.name == "LblScore") {
                                    lbl.text = gameUtil.GetScoreString (rankItemList[i].Score);
                                } else if (lbl.name == "LblRank") {
                                    lbl.text = (i + 1).ToString ();
                                }
                            }
                        }

                        // If the player trails every friend, the last iteration places the player
                        // after them. With three friends the player gets name 04 and rank 4; with
                        // ten or more friends the rank text is "--" instead of a number.
                        if (i == rankItemList.Count - 1) {
                            if (!isSameRanking) {
                                rankItemMe.name = String.Format ("{0:D2}", i + 2);
                                if (rankItemList.Count < 10) {
                                    lblMyRank.text = (i + 2).ToString ();
                                } else {
                                    lblMyRank.text = "--";
                                }
                                isSameRanking = true;
                            }
                        }
                    } else if (gameUtil.gameScore == rankItemList[i].Score) {
                        rankItem.name = String.Format ("{0:D2}", i + 1);
                        // On a tie the friend gets the same number as the player, with "_"
                        // appended. This keeps the two names distinct, and in string order the
                        // friend's name comes after the player's.
                        rankItem.name = rankItem.name + "_";

                        facebookId = rankItemList[i].FacebookId;
                        UILabel[] lbls = rankItem.GetComponentsInChildren<UILabel> ();
                        if (lbls != null) {
                            for (int j = 0; j < lbls.Length; j++) {
                                lbl = lbls [j];
                                if (lbl.name == "LblName") {
                                    lbl.text = rankItemList[i].Nickname;
                                } else if (lbl.name == "LblScore") {
                                    lbl.text = gameUtil.GetScoreString (rankItemList[i].Score);
                                } else if (lbl.name == "LblRank") {
                                    lbl.text = (i + 1).ToString ();
                                }
                            }
                        }
                        
                        if (!isSameRanking) {
                            rankItemMe.name = String.Format ("{0:D2}", i + 1);
                            lblMyRank.text = (i + 1).ToString ();
                            isSameRanking = true;
                        }
                    } else if (gameUtil.gameScore > rankItemList[i].Score) {
                        // The player takes the place of the first friend with a lower score. That
                        // friend and every later one are pushed down one place, so both the name
                        // and the rank use i + 2.
                        if (!isSameRanking) {
                            rankItemMe.name = String.Format ("{0:D2}", i + 1);
                            lblMyRank.text = (i + 1).ToString ();
                            isSameRanking = true;
                        }

                        rankItem.name = String.Format ("{0:D2}", i + 2);

                        facebookId = rankItemList[i].FacebookId;
                        UILabel[] lbls = rankItem.GetComponentsInChildren<UILabel> ();
                        if (lbls != null) {
                            for (int j = 0; j < lbls.Length; j++) {
                                lbl = lbls [j];
                                if (lbl.name == "LblName") {
                                    lbl.text = rankItemList[i].Nickname;
                                } else if (lbl.name == "LblScore") {
                                    lbl.text = gameUtil.GetScoreString (rankItemList[i].Score);
                                } else if (lbl.name == "LblRank") {
                                    lbl.text = (i + 2).ToString ();
                                }
                            }
                        }
                    }

                } else {
                    // With smaller scores winning, the same steps run with the comparisons
                    // reversed. For example, with friend scores 30, 45, 60 and a player score of
                    // 50, the rows are 01 and 02, then the player at 03, and the 60 row becomes
                    // 04.
                    if (gameUtil.gameScore > rankItemList[i].Score) {
                        rankItem.name = String.Format ("{0:D2}", i + 1);
                        
                        facebookId = rankItemList[i].FacebookId;
                        UILabel[] lbls = rankItem.GetComponentsInChildren<UILabel> ();
                        if (lbls != null) {
                            for (int j = 0; j < lbls.Length; j++) {
                                lbl = lbls [j];
                                if (lbl.name == "LblName") {
                                    lbl.text = rankItemList[i].Nickname;
                                } else if (lbl.name == "LblScore") {
                                    lbl.text = gameUtil.GetScoreString (rankItemList[i].Score);
                                } else if (lbl.name == "LblRank") {
                                    lbl.text = (i + 1).ToString ();
                                }
                            }
                        }
                        
                        if (i == rankItemList.Count - 1) {
                            if (!isSameRanking) {
                                rankItemMe.name = String.Format ("{0:D2}", i + 2);
                                if (rankItemList.Count < 10) {
                                    lblMyRank.text = (i + 2).ToString ();
                                } else {
                                    lblMyRank.text = "--";
                                }
                                isSameRanking = true;
                            }
                        }
                    } else if (gameUtil.gameScore == rankItemList[i].Score) {
                        rankItem.name = String.Format ("{0:D2}", i + 1);
                        rankItem.name = rankItem.name + "_";
                        
                        facebookId = rankItemList[i].FacebookId;
                        UILabel[] lbls = rankItem.GetComponentsInChildren<UILabel> ();
                        if (lbls != null) {
                            for (int j = 0; j < lbls.Length; j++) {
                                lbl = lbls [j];
                                if (lbl.name == "LblName") {
                                    lbl.text = rankItemList[i].Nickname;
                                } else if (lbl.name == "LblScore") {
                                    lbl.text = gameUtil.GetScoreString (rankItemList[i].Score);
                                } else if (lbl.name == "LblRank") {
                                    lbl.text = (i + 1).ToString ();
                                }
                            }
                        }

                        if (!isSameRanking) {
                            rankItemMe.name = String.Format ("{0:D2}", i + 1);
                            lblMyRank.text = (i + 1).ToString ();
                            isSameRanking = true;
                        }
                    } else if (gameUtil.gameScore < rankItemList[i].Score) {
                        if (!isSameRanking) {
                            rankItemMe.name = String.Format ("{0:D2}", i + 1);
                            lblMyRank.text = (i + 1).ToString ();
                            isSameRanking = true;
                        }
                        
                        rankItem.name = String.Format ("{0:D2}", i + 2);
                        
                        facebookId = rankItemList[i].FacebookId;
                        UILabel[] lbls = rankItem.GetComponentsInChildren<UILabel> ();
                        if (lbls != null) {
                            for (int j = 0; j < lbls.Length; j++) {
                                lbl = lbls [j];
                                if (lbl.name == "LblName") {
                                    lbl.text = rankItemList[i].Nickname;
                                } else if (lbl.name == "LblScore") {
                                    lbl.text = gameUtil.GetScoreString (rankItemList[i].Score);
                                } else if (lbl.name == "LblRank") {
                                    lbl.text = (i + 2).ToString ();
                                }
                            }
                        }
                    }
        
                }
                
                // facebookId was set for this friend by whichever branch ran above. Rows whose
                // prefab has no UITexture skip the picture step.
                UITexture tex = rankItem.GetComponentInChildren<UITexture>();
                if (tex != null) {
                    if (facebookId != null && !string.Empty.Equals(facebookId)) {
                        if (apiUtil.IsImageExist(facebookId)) {
                            StartCoroutine(apiUtil.LoadImageFromFile(tex, facebookId));
                        } else {
                            // Weibo Id
                            string friendProfileImageUrl = rankItemList [i].ImageUrl;
                            if(friendProfileImageUrl != null && friendProfileImageUrl != string.Empty) {
                                StartCoroutine(apiUtil.LoadSWImageFromInternet (tex, facebookId, friendProfileImageUrl));
                            } 
                            else {
                                StartCoroutine(apiUtil.LoadFBImageFromInternet(tex, facebookId));
                            }
                        }
                    } else {
                        tex.mainTexture = imgPhoto;
                    }
                }
            }
            
            // Asks the grid to lay out the newly parented rows.
            GUIGridFriendUIGrid.repositionNow = true;
            
        }
	}
	
	void BtnMainMenuClicked() {
		// make touch sound
		AudioUtil.GetInstance().PlayButtonClickedSound();

        AdsUtil.GetInstance().isAdsPage = false;
        
		if (NeedShowRateNowDialog ()){
			// Set before the dialog opens because its callback reads the field to pick the
			// destination.
			isGotoMainMenuAfterRateNow = true;
			ShowRateNowDialog();
		} else {
			GoToMainMenu();
		}
	}
	
	public void GoToMainMenu() {
		gameUtil.GoToSelectionPage(gameObject, guiLoading, false, false, false);
	}

	void BtnReplayClicked() {
		// make touch sound
		AudioUtil.GetInstance().PlayButtonClickedSound();

		// go
		gameUtil.isRetryGame = false;

		if (NeedShowRateNowDialog ()){
			// false makes the rate dialog's callback continue to the game name page, matching the
			// else branch here.
			isGotoMainMenuAfterRateNow = false;
			ShowRateNowDialog();
		} else {
			gameUtil.GoToGameNamePage(gameObject, guiLoading, false);
		}
	}
    
    public void ReplayGame() {
        gameUtil.LoadGame();
    }
	
	
	/// <summary>
	/// Only grade S results qualify, and only until the player has pressed rate ("com" saved as
	/// true). After that check, the dialog shows when the stored "gst" count is a positive multiple
	/// of 5: for example 5 or 10, but not 0 or 7.
	/// </summary>
	bool NeedShowRateNowDialog() {
		if (gameUtil.grade == Grade.S){
			// default is never rated yet
			bool isRated = PrefsUtil.GetBool ("com", false, false);
			if (!isRated) {
				// the number of getting S grade
				int gotSTimes = PrefsUtil.GetInt ("gst", 0, false);
				// 5, 10, 15 times show it.
				if (gotSTimes > 0) {
					if(gotSTimes % 5 == 0) {
					   return true;
					}
				}
			} 
		}
		return false;
	}

	
	void ShowRateNowDialog() {
		// Called when the dialog opens, after NeedShowRateNowDialog has already read "gst".
		gameUtil.AddGotSTimes ();
		Localization l = Localization.instance;
		string[] buttons = new string[] { l.Get ("no"), l.Get ("rate_btn") };
		// Whichever button is pressed, the callback then continues to the destination chosen by
		// isGotoMainMenuAfterRateNow.
		NativeDialogs.Instance.ShowMessageBox (l.Get ("rate_title"), l.Get ("rate_msg"), buttons, false, delegate(string button) {
			if (button == buttons[1]) {
				// Saving "com" stops NeedShowRateNowDialog from returning true again.
				PrefsUtil.SaveValue("com", true, false);
				
				// Play Store
				string playStoreUrl = string.Empty;
				playStoreUrl = "market://details?id=com.quatevio.patpatbattle";
				// Opens the store listing from inside the callback; the navigation below still
				// runs afterwards.
				Application.OpenURL (playStoreUrl);
			}
			if (isGotoMainMenuAfterRateNow) {
				GoToMainMenu ();
			} else {
				gameUtil.GoToGameNamePage(gameObject, guiLoading, false);
			}
		});
	}
	
	void BtnFBShareClicked() {
		// make touch sound
		AudioUtil.GetInstance().PlayButtonClickedSound();

		Localization l = Localization.instance;
		if (gameUtil.HasLoggedInFacebook ()) {
			gameUtil.TrackEvent("Result Leaderboard - Share Score", new Dictionary<string, object> {
				{"logged in", "true"}
			});
			ShareScore ();
		} else {
			gameUtil.TrackEvent("Result Leaderboard - Share Score", new Dictionary<string, object> {
				{"logged in", "false"}
			});
			// get the controller
			FacebookController controller = gameUtil.GetFacebookController ();
			// With no FacebookController, nothing happens beyond the tracked event.
			if (controller != null) {
				controller.SetReferences (null, this, null, true);	// share score
				controller.Login ();
			}
		}

	}
	
	/// <summary>
	/// On success the score upload starts as a coroutine alongside the follow-up step, which is
	/// either the share flow or a login-result dialog. On failure only the matching failure dialog
	/// is shown.
	/// </summary>
	public void LoginCallback(bool success, bool shareScreenShot, bool isFacebook) {
		if (success) {
			StartCoroutine(APIUtil.GetInstance().SaveMyScore(this));
			if (shareScreenShot) {
				ShareScore ();
			} else {
				LoginResult(true, isFacebook);
			}
		} else {
			if (shareScreenShot) {
				ShareSocreResult (false);
			} else {
				LoginResult(false, isFacebook);
			}
		}
	}
	
	/// <summary>
	/// Simplified Chinese skips the Facebook permission check and posts directly. Otherwise a
	/// progress dialog stays up until GetUserPermissionsCallback hides it.
	/// </summary>
	void ShareScore() {
		if (gameUtil.IsSimpliedChinese ()) {
			ShareScoreNow ();
		} else {

			NativeDialogs.Instance.ShowProgressDialog("Facebook", Localization.instance.Get("fb_sharing"), true, false);
			
			FB.API ("/me/permissions", HttpMethod.GET, GetUserPermissionsCallback);

		}
	}

	void GetUserPermissionsCallback(IResult result) {

		// Hidden first so the progress dialog closes on every outcome.
		NativeDialogs.Instance.HideProgressDialog();

		if (result.Error != null) {
			Debug.Log (result.Error);
			ShareSocreResult (false);
		} else {
			// The check is a plain text search of the raw response for the permission name; when
			// it is missing, GetPublishPermission asks for it through a new login.
			if (result.RawResult != string.Empty && result.RawResult.Contains("publish_actions")) {
				ShareScoreNow();
			} else {
				// permission denied or first timem let him get the authorization window to login
				GetPublishPermission();
			}
		}
	}

	public void GetPublishPermission() {
		var perms = new List<string>(){"publish_actions"};
		FB.LogInWithPublishPermissions(perms, GetPublishPermissionCallback);
	}
	
	/// <summary>
	/// An error, or an SDK that is still logged out, ends in the failure dialog; only an active
	/// login goes on to posting.
	/// </summary>
	void GetPublishPermissionCallback(IResult result) {
		if (result.Error != null) {
			ShareSocreResult (false);
		} else if (FB.IsLoggedIn) {
			ShareScoreNow();
		} else {
			ShareSocreResult (false);
		}
	}
	
	/// <summary>
	/// Builds the post from localized templates. In the caption, _1 becomes the grade, _2 the game
	/// name and _3 the localized game_name string; the title only has _3 replaced. The "lan"
	/// preference is the value written by the settings screen's language button.
	/// </summary>
	void ShareScoreNow() {

		// share name
		string lang = PrefsUtil.GetString ("lan", "EN-US", false);
		
		Localization l = Localization.instance;
		GameDataUtil gameDataUtil = GameDataUtil.GetInstance ();
		GameData gameData = gameDataUtil.gameDataList [(int)gameUtil.gameLevel];
		string gameName = string.Empty;
		// A null entry leaves gameName empty, so _2 is replaced with nothing.
		if (gameData != null) {
			if (lang == "EN-US") {
				// With "lan" set to EN-US the three name parts are joined with spaces, otherwise
				// with none; for example, parts A, B, C give "A B C" or "ABC".
				gameName = gameData.name [0] + " " + gameData.name [1] + " " + gameData.name [2];
			} else {
				gameName = gameData.name [0] + gameData.name [1] + gameData.name [2];
			}			
		}
		string name = l.Get ("fb_share_score_title");
		name = name.Replace ("_3", l.Get ("game_name"));
		// message
		string caption = l.Get ("fb_share_score_msg");
		caption = caption.Replace ("_1", gameUtil.grade.ToString ());
		caption = caption.Replace ("_2", gameName);
		caption = caption.Replace ("_3", l.Get ("game_name"));
		// link
		string link = "https://www.facebook.com/appcenter/YOUR_FACEBOOK_APP_ID";

		FB.FeedShare(string.Empty, new Uri (link), name, caption, string.Empty, null, string.Empty, FBPostFeedCallback);

	}
	
	/// <summary>
	/// Tracks success or failure, then passes the outcome to ShareSocreResult for the user-facing
	/// dialog.
	/// </summary>
	void FBPostFeedCallback(IResult result) {

		Debug.Log ("FBPostFeedCallback");

		if (result.Error != null) {
			Debug.Log("Error Response:\n" + result.Error);
			gameUtil.TrackEvent("Result Leaderboard - Share", new Dictionary<string, object> {
				{"result", "fail"} 
			});
			ShareSocreResult(false);
		}
		else {
			Debug.Log("Success post feed Response");
			gameUtil.TrackEvent("Result Leaderboard - Share", new Dictionary<string, object> {
				{"result", "success"}
			});
			ShareSocreResult(true);
		}
	}

	/// <summary>
	/// Shows a single OK dialog; its empty callback means dismissing it does nothing further.
	/// </summary>
	public void ShareSocreResult(bool result) {
		Localization l = Localization.instance;
		string[] buttons = new string[] { l.Get ("ok") };
		string message = l.Get ("fb_score_share_success");
		if (!result) {
			message = l.Get ("fb_score_share_fail");
		} 
		NativeDialogs.Instance.ShowMessageBox (l.Get ("share"), message, buttons, true, delegate(string button) {
		});
	}
	
	/// <summary>
	/// Title and messages come from the Facebook or Weibo keys according to isFacebook; the
	/// Facebook title is a fixed string rather than a localized key.
	/// </summary>
	void LoginResult(bool result, bool isFacebook) {
		Localization l = Localization.instance;
		string[] buttons = new string[] { l.Get ("ok") };
		
		string message = string.Empty;
		string title = string.Empty;
		
		if (isFacebook) {
			title = "Facebook";
			message = l.Get ("fb_login_success");
			if (!result) {
				message = l.Get ("fb_login_fail");
			}
		} else {
			title = l.Get ("sina_weibo");
			message = l.Get ("sw_login_success");
			if (!result) {
				message = l.Get ("sw_login_fail");
			}
		}

		NativeDialogs.Instance.ShowMessageBox (title, message, buttons, true, delegate(string button) {
		});
		
	}
	
	// update facebook name and picture in Leaderboard if finish login facebook
	public void UpdateMyFacebookInfoDisplay() {
		RankItem rankGlobal = gameUtil.rankGlobal;
		// Only when the global top record carries the logged-in Facebook ID is its name replaced
		// with APIUtil's nickname; the photo is refreshed either way.
		if (rankGlobal != null && rankGlobal.FacebookId != null && rankGlobal.FacebookId != string.Empty
			&& rankGlobal.FacebookId == gameUtil.GetFacebookID()) {
			lblRank1Name.text = apiUtil.myNickname;
		}
		DisplayMyPhoto ();
	}
	
	/// <summary>
	/// Only plays the click sound.
	/// </summary>
	void BtnLeaderboardClicked() {
        AudioUtil.GetInstance().PlayButtonClickedSound();
    }

	void BtnFacebookLoginClicked() {
		// make touch sound
		AudioUtil.GetInstance().PlayButtonClickedSound();
		
		// get the controller
		FacebookController controller = gameUtil.GetFacebookController ();
        if (controller != null) {
            // Passes false where BtnFBShareClicked passes true.
            controller.SetReferences(null, this, null, false);
            controller.Login();
        }
		// The event is tracked even when no controller exists.
		gameUtil.TrackEvent("Result Leaderboard - Facebook Login", null);
	}
}
