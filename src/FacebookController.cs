/*
 * Connects the game to Facebook: it starts the SDK, logs the player in with read permissions,
 * saves their profile through APIUtil, and builds GameUtil.friendIDList from friends who have the
 * app installed. Every Facebook request is asynchronous, and its result comes back in a matching
 * callback method. Login results go to one GUI screen given earlier through SetReferences, so
 * SetReferences must run before Login. After the friend list loads, whichever leaderboard screen
 * is active is told to fetch friend scores.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookController : MonoBehaviour
{
	private GUIMainMenu guiMainMenu;
	private GUIResultLeaderboard guiResultLeaderboard;
	/// <summary>
	/// Used only when reporting the login result to the result leaderboard screen.
	/// </summary>
	private bool shareScreenShot;
	private GUIGlobalLeaderBoard guiGlobalLeaderBoard;

	private GameUtil gameUtil;
	
	private void Start()
	{
		gameUtil = GameUtil.GetInstance();
		
		if(!Facebook.Unity.FB.IsInitialized)
		{
			// Init finishes later, in OnInitComplete. Both branches call ActivateApp once the SDK
			// is ready.
			Facebook.Unity.FB.Init(OnInitComplete, OnHideUnity);
		}
		else
		{
			Facebook.Unity.FB.ActivateApp();
		}
	}
	
	private void OnInitComplete()
	{
		Debug.Log("FB.Init completed: Is user logged in? " + Facebook.Unity.FB.IsLoggedIn);
		
		if(Facebook.Unity.FB.IsInitialized)
		{
			Facebook.Unity.FB.ActivateApp();
			
			// A session kept from an earlier launch gets its friend list right away, without a new
			// login.
			if(Facebook.Unity.FB.IsLoggedIn)
			{
				GetFBFriendList();
			}
		}
		else
		{
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}
	
	private void OnHideUnity(bool isGameShown)
	{

	}

	/// <summary>
	/// Only the first non-null screen, checked in the order main menu, result leaderboard, global
	/// leaderboard, receives login results. Callers pass nulls for the other screens.
	/// </summary>
	public void SetReferences(GUIMainMenu _guiMainMenu, GUIResultLeaderboard _guiResultLeaderboard, GUIGlobalLeaderBoard _guiGlobalLeaderBoard, bool _shareScreenShot = true)
	{
		guiMainMenu = _guiMainMenu;
		guiResultLeaderboard = _guiResultLeaderboard;
		shareScreenShot = _shareScreenShot;
		guiGlobalLeaderBoard = _guiGlobalLeaderBoard;
	}
	
	void GetUserPermissionsCallback(Facebook.Unity.IResult result)
	{
		Debug.Log("result: " + result.RawResult);
	}
	
	public void Login()
	{
		
		//if player logged in with Sina Weibo before signed in with Facebook, reuse the previous player id
		if(gameUtil.HasLoggedInSinaWeibo())
		{
			// A Sina Weibo login reuses the id stored under "pdo" and clears "swi", and this
			// happens before the Facebook login starts.
			string previousPlayerID = PrefsUtil.GetString("pdo");
			GameUtil.GetInstance().ReuseOldPlayerID(previousPlayerID);
			PrefsUtil.SaveValue("swi", string.Empty);
		}
		List<string> permissions = new List<string>();
		permissions.Add("public_profile");
		permissions.Add("email");
		permissions.Add("user_friends");
		Facebook.Unity.FB.LogInWithReadPermissions(permissions, FBLoginCallback);
	}
	
	void FBLoginCallback(Facebook.Unity.IResult result)
	{
		// Success is judged by FB.IsLoggedIn, not by the result object, so a cancelled login and
		// an error both count as a failure.
		if(Facebook.Unity.FB.IsLoggedIn)
		{
			// The profile reply reaches GetUserFBInfoCallback after the GUI callbacks below have
			// already run.
			Facebook.Unity.FB.API("/me?fields=name,first_name,last_name,email,gender", Facebook.Unity.HttpMethod.GET, GetUserFBInfoCallback);
			
			// Logout sets this "fbi" value back to an empty string.
			PrefsUtil.SaveValue("fbi", Facebook.Unity.AccessToken.CurrentAccessToken.UserId);
			
			gameUtil.TrackEvent("Facebook Login - Success", null);
			if(guiMainMenu != null)
			{
				guiMainMenu.LoginCallback(true, true);
			}
			else if(guiResultLeaderboard != null)
			{
				guiResultLeaderboard.LoginCallback(true, shareScreenShot, true);
			}
			else if(guiGlobalLeaderBoard != null)
			{
				guiGlobalLeaderBoard.LoginCallback(true, true);
			}
		}
		else
		{
			gameUtil.TrackEvent("Facebook Login - Failed", null);
			if(guiMainMenu != null)
			{
				guiMainMenu.LoginCallback(false, true);
			}
			else if(guiResultLeaderboard != null)
			{
				guiResultLeaderboard.LoginCallback(false, shareScreenShot, true);
			}
			else if(guiGlobalLeaderBoard != null)
			{
				guiGlobalLeaderBoard.LoginCallback(false, true);
			}
		}
	}
	
	public void Logout()
	{
		// The argument reads the access token's user id before FB.LogOut runs on the next line.
		StartCoroutine(APIUtil.GetInstance().UnBindSocialNetwork(Facebook.Unity.AccessToken.CurrentAccessToken.UserId));
		
		Facebook.Unity.FB.LogOut();
		
		PrefsUtil.SaveValue("fbi", string.Empty);
		
		// A null list makes GetUserFBInfoCallback fetch friends again after the next login.
		gameUtil.friendIDList = null;
	}
	
	private void GetUserFBInfoCallback(Facebook.Unity.IResult result)
	{
		if(result.Error != null)
		{
			Debug.Log(result.Error);
		}
		else
		{
			SimpleJSON.JSONNode N = SimpleJSON.JSON.Parse(result.RawResult);
			if(N != null)
			{
				string name = N["name"];
				string firstName = N["first_name"];
				string lastName = N["last_name"];
				string email = N["email"];
				string gender = N["gender"];
				APIUtil apiUtil = APIUtil.GetInstance();
				// The nickname is replaced only when the reply contains a name. The other fields
				// are passed on as they are.
				if(name != null)
				{
					apiUtil.myNickname = name;
				}
				StartCoroutine(apiUtil.SaveMyInfo(Facebook.Unity.AccessToken.CurrentAccessToken.UserId, name, firstName, lastName, email, gender, string.Empty));
			}
			
			//get friend list to determine whether to show facebook leaderboard list
			if(GameUtil.GetInstance().friendIDList == null)
			{
				GetFBFriendList();
			}
			//in case your in the facebook leaderboard screen
			if(guiResultLeaderboard != null && guiResultLeaderboard.gameObject.activeInHierarchy)
			{
				guiResultLeaderboard.UpdateMyFacebookInfoDisplay();
			}
		}
	}
	
	private void GetFBFriendList()
	{
		string playerId = gameUtil.PlayerId;
		// No request is sent while PlayerId equals the empty string.
		if(playerId != string.Empty)
		{
			Facebook.Unity.FB.API("/me/friends?fields=installed", Facebook.Unity.HttpMethod.GET, GetFBFriendListCallback);
		}
	}
	
	private void GetFBFriendListCallback(Facebook.Unity.IResult result)
	{
		// The list is reset before parsing and created only at the first installed friend, so an
		// error or no installed friends leaves it null. For example, data
		// [{id:"1",installed:true},{id:"2"}] gives ["1"].
		gameUtil.friendIDList = null;
		if(result.Error != null)
		{
			Debug.Log(result.Error);
		}
		else
		{
			SimpleJSON.JSONNode N = SimpleJSON.JSON.Parse(result.RawResult);
			if(N != null)
			{
				int count = N["data"].Count;
				if(count > 0)
				{
					for(int i = 0; i < count; i++)
					{
						if(N["data"][i]["installed"] != null && N["data"][i]["installed"].AsBool)
						{
						if(gameUtil.friendIDList == null)
						{
							gameUtil.friendIDList = new List<string>();
						}
							gameUtil.friendIDList.Add((string)N["data"][i]["id"]);
						}
					}

					//only update facebook leaderboard when player has friends
					if(gameUtil.friendIDList != null && gameUtil.friendIDList.Count > 0)
					{
						//in case your in the facebook leaderboard screen
						if(guiResultLeaderboard != null && guiResultLeaderboard.gameObject.activeInHierarchy)
						{
							// If both leaderboard screens are active, the result leaderboard is
							// the one that updates.
							guiResultLeaderboard.GetFriendScoreList();
						}
						else if(guiGlobalLeaderBoard != null && guiGlobalLeaderBoard.gameObject.activeInHierarchy)
						{
							guiGlobalLeaderBoard.GetFriendScoreList();
						}
					}
				}
			}
		}
	}	
}
