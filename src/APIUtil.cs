/*
 * Talks to the game's HTTP backend from Unity coroutines and caches social profile pictures on
 * disk. Each public IEnumerator builds either a GET query or a WWWForm under APIServerUrl and
 * yields the WWW request. When the reply has no error, it parses the JSON with SimpleJSON and
 * stores the result in GameUtil or PrefsUtil, or passes ranking lists to a leaderboard GUI that is
 * still active. Failed requests are dropped; only the two leaderboard list methods log the error.
 * Because the methods yield WWW and WaitForSeconds, they must be run as coroutines.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System.IO;

public class APIUtil {
	
	#region Singleton
	private static APIUtil instance;
	public APIUtil() {}

	/// <summary>
	/// Creates the shared instance on the first call; every later call returns that same object.
	/// </summary>
	public static APIUtil GetInstance(){
		if (instance == null){
			instance = new APIUtil();
		}
		return instance;
	}
	#endregion

	/// <summary>
	/// Sent as the ver parameter of the update check; only the reply's new, link and force fields
	/// decide what happens next.
	/// </summary>
	public int currentVersionCode = 40;
	/// <summary>
	/// Endpoint file names are appended directly to this value, so it must end with a slash. It is
	/// read once, when the instance is constructed.
	/// </summary>
	private string APIServerUrl = System.Environment.GetEnvironmentVariable("GAME_API_URL") ?? "https://api.gamestudio.example/pat_pat_battle/";
	public string myNickname = string.Empty;

	#region CheckUpdate
	/// <summary>
	/// The query has the form get_info.php?dev=A&amp;ver=40&amp;lan=&lt;language code&gt;. Nothing
	/// happens on a network error or an empty reply. The new and force flags count as true only
	/// when they equal 1, so any other value means no.
	/// </summary>
	public IEnumerator CheckUpdate(){
		string deviceType = string.Empty;
		// At this moment, only support Android
		deviceType = "A";
		string lang = GameUtil.GetInstance().GetCurrentLanguageCodeForDB();
		WWW www = new WWW(APIServerUrl + "get_info.php?dev=" + deviceType + "&ver=" + currentVersionCode + "&lan=" + lang);
		yield return www;  
		if (www.error == null) {
			string jsonString = www.text;
			if ((jsonString != null) && (!jsonString.Equals(string.Empty))) {
				JSONNode jsonData = JSON.Parse(jsonString);
				if (jsonData != null) {
					bool hasNewVersion = false;
					string link = string.Empty;
					bool forceUpdate = false;
					hasNewVersion = jsonData["new"].AsInt==1;
					link = (string) jsonData["link"];
					forceUpdate = jsonData["force"].AsInt==1;

					if (hasNewVersion) {
						ShowNewVersionFoundDialog(link, forceUpdate);
					}
				}
			}
		}
	}

	/// <summary>
	/// A forced update shows a single Update button, the force message and no close button.
	/// Otherwise the dialog offers Update and No.
	/// </summary>
	void ShowNewVersionFoundDialog(string link, bool forceUpdate) {
		bool showCloseDialogButton = !forceUpdate;
		Localization loc = Localization.instance;
		string msg = loc.Get("new_version_msg");
		string[] buttonNames;
		buttonNames = new string[2] { loc.Get("update"), loc.Get("no") };
		if (forceUpdate){
			buttonNames = new string[1] { loc.Get("update")};
			msg = loc.Get("new_version_force");
		}
		NativeDialogs.Instance.ShowMessageBox(loc.Get("new_version_title"), msg, 
		                                      buttonNames, 
		                                      showCloseDialogButton, delegate(string button) {
			// The pressed button is matched by its localized label, so only the first label
			// triggers the update. An empty or null link falls back to the store page, and a
			// forced update then quits the app.
			if (button == buttonNames[0]) {
				if (link == null || link == string.Empty) {
					link = "market://details?id=com.gamestudio.patpatbattle";					
				}
				Application.OpenURL(link);
				if (forceUpdate) {
					Application.Quit();
				}
			}
		});
	}
	#endregion

	#region RegisterDevice

	/// <summary>
	/// Waits one second and then asks the Android plugin for a device id. If the plugin gives none,
	/// it makes a random id from "com_" plus 0 to 99998 and sets the type to X instead of A. A
	/// successful reply's pid is saved under "pdd" and a true flag under "red".
	/// </summary>
	public IEnumerator RegisterDevice(){
		yield return new WaitForSeconds(1f);
		string deviceId = string.Empty;
		string deviceType = string.Empty;
		string lang = GameUtil.GetInstance().GetCurrentLanguageCodeForDB();

		deviceType = "A";
		AndroidCommonPlugins commonPlugins = AndroidCommonPlugins.GetInstance();
		commonPlugins.Init();
		deviceId = commonPlugins.GetDeviceId();
		if (deviceId == string.Empty) {
			deviceId = "com_" + Random.Range(0, 99999);
			deviceType = "X";
		}

		if (deviceId != string.Empty && deviceType != string.Empty) {
			WWWForm form = new WWWForm();
			form.AddField("d_id", deviceId);
			form.AddField("d_type", deviceType);
			form.AddField("lang", lang);
			WWW www = new WWW(APIServerUrl + "player_reg.php", form);
			yield return www;  
			if (www.error == null) {
				JSONNode jsonData = JSON.Parse(www.text);
				if (jsonData != null) {
					string playerId = (string) jsonData["pid"];
					int isNewDevice = jsonData["new"].AsInt;
					Debug.Log("playerId: " + playerId);
					Debug.Log("isNewDevice: " + isNewDevice);
					PrefsUtil.SaveValue("red", true, false);
					PrefsUtil.SaveValue("pdd", playerId, true);
				}
			}
		}else {
			yield return null;
		}
	}
	#endregion

	#region Social Networks

	/// <summary>
	/// Sends nothing unless both the current player id and socialId are non-empty. Null text fields
	/// are sent as empty strings. A non-empty pid in the reply goes to SaveOldPlayerID together
	/// with the current id.
	/// </summary>
	public IEnumerator SaveMyInfo(string socialId, string nickname, string firstName, string lastName, string email, string gender, string imageUrl){
		GameUtil gameUtil = GameUtil.GetInstance();
		string myId = gameUtil.PlayerId;
		if (myId != string.Empty && socialId != string.Empty) {
			WWWForm form = new WWWForm();
			form.AddField("pid", myId);	// My id on the server
			form.AddField("fbid", socialId);	// Facebook id of the new device user
			if (nickname == null) nickname = string.Empty;
			form.AddField("nickname", nickname);
			if (firstName == null) firstName = string.Empty;
			form.AddField("first_name", firstName);
			if (lastName == null) lastName = string.Empty;
			form.AddField("last_name", lastName);
			if (email == null) email = string.Empty;
			form.AddField("email", email);
			// Only the exact value "female" becomes F; "male", null or anything else is sent as M.
			if ((gender != null) && (gender == "female")) gender = "F";
			else gender = "M";
			form.AddField("gender", gender);
			if (imageUrl == null) imageUrl = string.Empty;
			form.AddField("image", imageUrl);
			Debug.Log("imageurl to save: " + imageUrl);
			WWW www = new WWW(APIServerUrl + "player_fb.php", form);
			yield return www;  
			if (www.error == null) {
				Debug.Log("SaveFacebookInfo json: " + www.text);
				JSONNode jsonData = JSON.Parse(www.text);
				if (jsonData != null) {
					string newPlayerId = (string) jsonData["pid"];
					if (newPlayerId != string.Empty) {
						gameUtil.SaveOldPlayerID(myId, newPlayerId);
					}
				}
			}
		}else {
			yield return null;
		}
	}

	/// <summary>
	/// Uses the id stored under "pdo", not the current player id. snId is only checked for being
	/// non-empty and is not sent. On success, GameUtil switches back to that stored id through
	/// ReuseOldPlayerID.
	/// </summary>
	public IEnumerator UnBindSocialNetwork(string snId){
		GameUtil gameUtil = GameUtil.GetInstance();
		string myOldId = PrefsUtil.GetString("pdo", string.Empty, true);
		/* Only the original device can unbind facebook to undo logging into the new device
		 * The new device needs to bind a new social network account with this original device ID, after logging out.
		 */
		if (myOldId != string.Empty && snId != string.Empty) {
			WWWForm form = new WWWForm();
			form.AddField("pid", myOldId);	// My ID on the original device
			WWW www = new WWW(APIServerUrl + "player_fb_unbind.php", form);
			yield return www;  
			if (www.error == null) {
				Debug.Log("json: " + www.text);
				gameUtil.ReuseOldPlayerID(myOldId);
			}
		}else {
			yield return null;
		}
	}

	/// <summary>
	/// Posts pid, game_id (the Level enum as an int), score and bigger_higher. The raw reply text
	/// becomes GameUtil.rankGlobal. The result screen is refreshed only if it is still active,
	/// because it may have closed while the request was running.
	/// </summary>
	public IEnumerator SaveMyScore(GUIResultLeaderboard guiResultLeaderboard){
		GameUtil gameUtil = GameUtil.GetInstance();
		string playerId = gameUtil.PlayerId;
		if (playerId != string.Empty) {
			Level gameLevel = gameUtil.gameLevel;
			WWWForm form = new WWWForm();
			form.AddField("pid", playerId);
			form.AddField("game_id", ((int) gameLevel).ToString());
			form.AddField("score", gameUtil.GetIntGameScore().ToString());
			AddBiggerScoreIsHigherField(form, gameLevel);
			WWW www = new WWW(APIServerUrl + "score_save.php", form);
			yield return www;  
			if (www.error == null) {
				RankItem rankItem = new RankItem(www.text);
				gameUtil.rankGlobal = rankItem;
				if ((guiResultLeaderboard != null) && (guiResultLeaderboard.gameObject.activeInHierarchy)) {
					guiResultLeaderboard.DisplayGlobalTopRecord();
				}
			}
		}else {
			yield return null;
		}
	}

	/// <summary>
	/// Uses the same request as SaveMyScore but without pid or score. It only updates rankGlobal
	/// and touches no UI.
	/// </summary>
	public IEnumerator GetGlobalTopScore(){
		GameUtil gameUtil = GameUtil.GetInstance();
		Level gameLevel = gameUtil.gameLevel;
		WWWForm form = new WWWForm();
		form.AddField("game_id", ((int) gameLevel).ToString());
		AddBiggerScoreIsHigherField(form, gameLevel);
		WWW www = new WWW(APIServerUrl + "score_global_top.php", form);
		yield return www;  
		if (www.error == null) {
			RankItem rankItem = new RankItem(www.text);
			gameUtil.rankGlobal = rankItem;
		}
	}

	/// <summary>
	/// Builds fd_list by wrapping each friend id in underscores and joining them with commas. For
	/// example, ids 12 and 34 give "_12_,_34_". When called from the global leaderboard, the
	/// player's own social id is appended, giving "_12_,_34_,_sw99_".
	/// </summary>
	public IEnumerator GetFriendsScoreList(GUIResultLeaderboard guiResultLeaderboard, GUIGlobalLeaderBoard guiGlobalLeaderBoard, int gameId){
		GameUtil gameUtil = GameUtil.GetInstance();
		if (gameUtil.friendIDList != null && gameUtil.friendIDList.Count > 0) {
			int count = 0;
			string fdIdListStr = string.Empty;
			int index = 0;
			string seperator = "_";

			GameDataUtil gameDataUtil = GameDataUtil.GetInstance();
			GameData data = null;
			
			if (gameUtil.friendIDList != null) {
				count = gameUtil.friendIDList.Count;
				if (count > 1) {
					// Every id except the last gets a trailing comma. The loop leaves index at
					// count-1 for the final id, and a one-item list skips the loop with index 0.
					for (index = 0; index < count-1; index++) {
						fdIdListStr += seperator + gameUtil.friendIDList[index] + seperator + ",";
					}
				}
				fdIdListStr += seperator + gameUtil.friendIDList[index] + seperator;

				if (guiGlobalLeaderBoard != null) {
					string mySNID = string.Empty;
					// A Sina Weibo login takes precedence over Facebook. Its id gets the "sw"
					// prefix so it matches how that id is stored on the server.
					if (gameUtil.HasLoggedInSinaWeibo()) {
						mySNID = SetSinaWeiboIdForDB(gameUtil.GetSinaWeiboID());
					}else {
						mySNID = gameUtil.GetFacebookID();
					}

					if (mySNID != string.Empty) {
						if (gameUtil.friendIDList.Count > 0) {
							fdIdListStr += ",";
						}
						fdIdListStr += seperator + mySNID + seperator;
					}
				}
			}

			if (fdIdListStr != string.Empty) {
				Level gameLevel = gameUtil.gameLevel;
				// Only the global leaderboard caller with gameId of 0 or more overrides the
				// current level. That caller also picks the GameData whose scorePoint is used in
				// the conversion below.
				if (guiGlobalLeaderBoard != null) {
					if (gameId >= 0) {
						gameLevel = (Level) gameId;
						data = gameDataUtil.gameDataList[gameId];
					}
				}
				WWWForm form = new WWWForm();
				form.AddField("game_id", ((int) gameLevel).ToString());
				form.AddField("fd_list", fdIdListStr);
				AddBiggerScoreIsHigherField(form, gameLevel);
				WWW www = new WWW(APIServerUrl + "score_friends.php", form);
				yield return www;  
				if (www.error == null) {
					if (www.text != string.Empty) {
						JSONNode jsonData = JSON.Parse(www.text);
						if (jsonData != null) {
							System.Collections.Generic.List<RankItem> rankItemList = new System.Collections.Generic.List<RankItem>();
							string playerId = string.Empty;
							string facebookId = string.Empty;
							string nickname = string.Empty;
							string imageUrl = string.Empty;
							int scoreInt = 0;
							float score = 0.0f;
							for (int i = 0; i < jsonData.Count; i++) {
								playerId = (string) jsonData[i]["id"];
								facebookId = (string) jsonData[i]["fb_id"];
								nickname = (string) jsonData[i]["nickname"];
								scoreInt = jsonData[i]["score"].AsInt;
								imageUrl = (string) jsonData[i]["image"];
								// The result screen converts scores with GetConvertedScoreFromDB.
								// The global board uses the variant that takes the selected game's
								// scorePoint.
								if (guiResultLeaderboard != null) {
									score = gameUtil.GetConvertedScoreFromDB(scoreInt);
								}else if (data != null){
									score = gameUtil.GetConvertedScoreFromDBWithoutCurrentGame(scoreInt, data.scorePoint);
								}
								rankItemList.Add(
									new RankItem(playerId, facebookId, nickname, score, imageUrl)
								);
							}
							// When both GUIs are passed, only the result leaderboard is updated.
							// Neither is updated if it became inactive during the request.
							if (guiResultLeaderboard != null) {
								if (guiResultLeaderboard.gameObject.activeInHierarchy) {
									guiResultLeaderboard.DisplayFriendScoreList(rankItemList);
								}
							}else if (guiGlobalLeaderBoard != null) {
								if (guiGlobalLeaderBoard.gameObject.activeInHierarchy) {
									guiGlobalLeaderBoard.DisplayFriendsRankList(rankItemList);
								}
							}
						}
					}
				}else {
					Debug.Log("error: " + www.error.ToString());
				}
			}
		}else {
			yield return null;
		}
	}

	/// <summary>
	/// Does nothing for a negative gameId. Otherwise it posts game_id and bigger_higher, then
	/// converts each returned score with that game's scorePoint before listing it.
	/// </summary>
	public IEnumerator GetGlobalLeaderbaordScoreList(GUIGlobalLeaderBoard guiGlobalLeaderBoard, int gameId){
		GameUtil gameUtil = GameUtil.GetInstance();
		GameDataUtil gameDataUtil = GameDataUtil.GetInstance();
		GameData data = (gameId >= 0) ? gameDataUtil.gameDataList[gameId] : null;
		if (gameId >= 0) {
			WWWForm form = new WWWForm();
			form.AddField("game_id", gameId.ToString());
			AddBiggerScoreIsHigherField(form, (Level) gameId);
			WWW www = new WWW(APIServerUrl + "score_global.php", form);
			yield return www;  
			if (www.error == null) {
				if (www.text != string.Empty) {
					JSONNode jsonData = JSON.Parse(www.text);
					if (jsonData != null) {
						System.Collections.Generic.List<RankItem> rankItemList = new System.Collections.Generic.List<RankItem>();
						string playerId = string.Empty;
						string facebookId = string.Empty;
						string nickname = string.Empty;
						string imageUrl = string.Empty;
						int scoreInt = 0;
						float score = 0.0f;
						for (int i = 0; i < jsonData.Count; i++) {
							playerId = (string) jsonData[i]["id"];
							facebookId = (string) jsonData[i]["fb_id"];
							nickname = (string) jsonData[i]["nickname"];
							imageUrl = (string) jsonData[i]["image"];
							scoreInt = jsonData[i]["score"].AsInt;
							score = gameUtil.GetConvertedScoreFromDBWithoutCurrentGame(scoreInt, data.scorePoint);
							rankItemList.Add(
								new RankItem(playerId, facebookId, nickname, score, imageUrl)
							);
						}
						if (guiGlobalLeaderBoard.gameObject.activeInHierarchy) {
							guiGlobalLeaderBoard.DisplayGlobalRankList(rankItemList);
						}
					}
				}
			}else {
				Debug.Log("error: " + www.error.ToString());
			}
		}else {
			yield return null;
		}
	}

	/// <summary>
	/// Returns 1 unless GameData exists for the level and says a bigger score is not higher, in
	/// which case it returns 0. Missing GameData therefore counts as bigger-is-better.
	/// </summary>
	int GetBiggerScoreIsHigherValue(Level gameLevel){
		int r = 1;
		GameDataUtil gameDataUtil = GameDataUtil.GetInstance();
		GameData data = gameDataUtil.gameDataList[(int) gameLevel];
		if (data != null) {
			if (!data.biggerScoreIsHigher) {
				r = 0;
			}
		}
		return r;
	}

	/// <summary>
	/// All four score requests send this field, so each one carries the sort direction of the level
	/// it queries.
	/// </summary>
	void AddBiggerScoreIsHigherField(WWWForm form, Level gameLevel){
		form.AddField("bigger_higher", GetBiggerScoreIsHigherValue(gameLevel));
	}

	#endregion

	#region SocialNetworkPictureCaching
	/// <summary>
	/// Fetches the public profile picture for the id from the Facebook Graph picture endpoint. It
	/// shows the picture if a target is given and caches it under facebookId, so IsImageExist and
	/// LoadImageFromFile can find it later.
	/// </summary>
	public IEnumerator LoadFBImageFromInternet(UITexture imgPicture, string facebookId) {
		string path = "https://graph.facebook.com/" + facebookId + "/picture";
		WWW www = new WWW(path);
		yield return www;  
		if (www != null && www.error == null) {
			if (www.texture != null) {
				if (imgPicture != null) {
					imgPicture.mainTexture = www.texture;
				}
				SaveTextureToFile(www.texture, facebookId);
			}
		}
	}

	/// <summary>
	/// Works like the Facebook loader, but takes a full image URL and caches the picture under uid.
	/// An empty URL does nothing.
	/// </summary>
	public IEnumerator LoadSWImageFromInternet(UITexture imgPicture, string uid, string imageUrl) {
		if (imageUrl != null && imageUrl != string.Empty) {
			WWW www = new WWW(imageUrl);
			yield return www;  
			if (www != null && www.error == null) {
				if (www.texture != null) {
					if (imgPicture != null) {
						imgPicture.mainTexture = www.texture;
					}
					SaveTextureToFile(www.texture, uid);
				}
			}
		}else {
			yield return null;
		}
	}

	/// <summary>
	/// Writes the PNG to persistentDataPath as "/.&lt;uid&gt;.png" and overwrites any older copy.
	/// For example, uid sw123 becomes ".sw123.png". LoadImageFromFile and IsImageExist build the
	/// same path, so all three must change together.
	/// </summary>
	public void SaveTextureToFile(Texture2D texture, string uid) {
		if (texture != null) {
			byte[] bytes = texture.EncodeToPNG();
			File.WriteAllBytes(Application.persistentDataPath + "/." + uid + ".png", bytes);
		}
	}

	public IEnumerator LoadImageFromFile(UITexture imgPicture, string uid) {
		string path = "file://" + Application.persistentDataPath + "/." + uid + ".png";
		WWW www = new WWW(path);
		yield return www;
		if (www != null) {
			if (www.texture != null) {
				if (imgPicture != null) {
					imgPicture.mainTexture = www.texture;
				}
			}
		}
	}

	public bool IsImageExist(string uid) {
		string filePath = Application.persistentDataPath + "/." + uid + ".png";
		FileInfo wmFile = new FileInfo(filePath);
		if (wmFile != null && wmFile.Exists) {
			return true;
		}		
		return false;
	}
	#endregion

	#region Sina Weibo
	/// <summary>
	/// Prefixes "sw" to the id, so 123 becomes sw123. This is the form GetFriendsScoreList sends as
	/// the player's own id.
	/// </summary>
	public string SetSinaWeiboIdForDB(string uid) {
		return "sw" + uid;
	}

	/// <summary>
	/// Reads the "swu" preference and returns an empty string when it is unset.
	/// </summary>
	public string GetMySinaWeiboProfileImageUrl() {
		return PrefsUtil.GetString("swu", string.Empty, false);
	}
	#endregion
}
