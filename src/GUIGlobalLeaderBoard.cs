/*
 * Drives a leaderboard page with a horizontally scrolled stage strip, a global rank list and a
 * friends rank list. Each frame Update derives the centered stage from the spring panel target.
 * LateUpdate treats a stage change as a cue to clear isCalledData and then, once, refresh the play
 * button, my score, the global list request and, when signed in to Facebook or Sina Weibo, the
 * friends list request. The data field caches the stage's GameData and is read by both display
 * methods to format scores. Both lists reuse fixed arrays of row objects rather than creating
 * rows.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class GUIGlobalLeaderBoard : MonoBehaviour
{
	public GUIMainMenu		guiMainMenu;
	public GameObject		guiLoading;
	public SpringPanel 		stageListSpringPanel;

	public UIGrid 			GUIGridStageUIGrid;
	public UIGrid			GUIGridGlobalUIGrid;
	public GameObject		prefabBar;
	public GUIGLB_bar[]		globalRows;

	public UIGrid			GUIGridFriendUIGrid;
	public GUIGLB_bar[]		friendRows;

	public UILabel			lblMyScore;
	public Texture2D		imgPhoto;
	public GameObject		btnFacebookLogin;

	public GameObject	    btnPlay;

	/// <summary>
	/// 1-based position in gameUtil.gameList; the level id found there indexes gameDataList and is
	/// sent to the score requests.
	/// </summary>
	public int				currentStage = 1;
	private int				lastStage = 1;
	/// <summary>
	/// False means the current stage's score and lists still have to be requested.
	/// </summary>
	private bool			isCalledData = false;
	/// <summary>
	/// True when logged into either Facebook or Sina Weibo; it gates friend list requests and hides
	/// the login button.
	/// </summary>
	private bool			hasLoggedSN = false;

	private GameUtil gameUtil;
	private GameDataUtil gameDataUtil;
	GameData data;

	void Awake()
	{
		gameUtil = GameUtil.GetInstance();
		gameDataUtil = GameDataUtil.GetInstance();
	}

	void OnEnable()
	{
		if (gameUtil == null)
			gameUtil = GameUtil.GetInstance();

		// Login state is re-read each time the page is enabled, so a login made on another page is
		// picked up.
		hasLoggedSN = gameUtil.HasLoggedInFacebook();

		if (!hasLoggedSN)
			hasLoggedSN = gameUtil.HasLoggedInSinaWeibo();

		RefreshFacebookLoginButton();
	}

	// Use this for initialization
	void Start()
	{
		// Start requests the first stage and sets the flag, so the first LateUpdate requests again
		// only if the stage already changed.
		if (!isCalledData)
		{
			data = gameDataUtil.gameDataList[gameUtil.gameList[currentStage-1]];
			StartCoroutine(SetMyScore(data, gameUtil.gameList[currentStage-1]));
			
			StartCoroutine(APIUtil.GetInstance().GetGlobalLeaderbaordScoreList(this, gameUtil.gameList[currentStage-1]));

			GetFriendScoreList();
			
			isCalledData = true;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		// Keeps the previous frame's stage so LateUpdate can detect a change during this frame
		// only.
		lastStage = currentStage;
		// Converts the panel's scroll target into a stage: with cellWidth 240 and target.x -480,
		// 480/240+1 gives stage 3; -500 gives 3.08, which the cast truncates to 3.
		currentStage = (int) (((stageListSpringPanel.target.x * -1) / GUIGridStageUIGrid.cellWidth) + 1);
	}

	void LateUpdate()
	{
		if (lastStage!=currentStage)
			isCalledData = false;

		if (!isCalledData)
		{
			if(IsRoomUnlocked()){
				if(!btnPlay.activeInHierarchy)
					btnPlay.SetActive(true);
			}
			else{
				if(btnPlay.activeInHierarchy)
					btnPlay.SetActive(false);
			}

			// data is set before the requests start, so rows formatted afterwards use this stage's
			// score point and unit.
			data = gameDataUtil.gameDataList[gameUtil.gameList[currentStage-1]];

			StartCoroutine(SetMyScore(data, gameUtil.gameList[currentStage-1]));

			//=====get Global=======
			StartCoroutine(APIUtil.GetInstance().GetGlobalLeaderbaordScoreList(this, gameUtil.gameList[currentStage-1]));
			
			//======get Friend scroller=======
			if (hasLoggedSN)	
				StartCoroutine(APIUtil.GetInstance().GetFriendsScoreList(null, this, gameUtil.gameList[currentStage-1]));

			isCalledData = true;
		}
			
		// Escape, which is also the Android back key, or Backspace on release returns to the main
		// menu.
		if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Backspace))
			BtnBackClicked();
	}

	private void RefreshFacebookLoginButton()
	{
		if (hasLoggedSN)
		{
			if (btnFacebookLogin.activeInHierarchy)
				btnFacebookLogin.SetActive(false);
		}
		else
		{
			if (!btnFacebookLogin.activeInHierarchy)
				btnFacebookLogin.SetActive(true);
		}
	}

	IEnumerator SetMyScore(GameData data, int level)
	{
		// Writes the player's own score for the given level, then after 0.2 seconds appends a
		// space, assigning the label text a second time.
		float score = gameUtil.GetGameUtilScoreAllPoint(level);

		lblMyScore.text	= gameUtil.GetScoreStringWithoutUnit(score, data.scorePoint, data.scoreUnit);
		
		yield return new WaitForSeconds(0.2f);
		lblMyScore.text	+= " ";
	}

	public void DisplayGlobalRankList(List<RankItem> rankItemList)
	{
		// A null list leaves every row as it was.
		if (rankItemList != null)
		{
			string facebookID = string.Empty;
			string imageURL = string.Empty;
			APIUtil apiUtil = APIUtil.GetInstance();
			string myFacebookID = gameUtil.GetFacebookID();
			int howMany = 0;

			// With a Sina Weibo login, the id used to recognise the player's own row is replaced
			// by the converted Sina Weibo id.
			if (gameUtil.HasLoggedInSinaWeibo())
				myFacebookID = apiUtil.SetSinaWeiboIdForDB(gameUtil.GetSinaWeiboID());

			howMany = rankItemList.Count;

			// Only as many rows as the pool holds are filled: 15 results with 10 rows fill 10,
			// while 4 results fill rows 0 to 3.
			if (howMany > globalRows.Length)
				howMany = globalRows.Length;

			for (int i = 0; i < howMany; i++)
			{
				GUIGLB_bar bar = globalRows[i];

				bar.transform.parent = GUIGridGlobalUIGrid.transform;

				// The rank shown is the position in the received list, not a value from the item.
				bar.LblRank.text = (i+1).ToString();
				bar.LblName.text = rankItemList[i].Nickname;
				bar.LblScore.text = gameUtil.GetScoreStringWithoutUnit(rankItemList[i].Score, data.scorePoint, data.scoreUnit);

				facebookID = rankItemList[i].FacebookId;

				// Photo source: a locally stored image if one exists, else the item's ImageUrl,
				// else the Facebook picture for the id.
				if (facebookID != null && facebookID != string.Empty)
				{
					if (apiUtil.IsImageExist(facebookID))
					{
						StartCoroutine(apiUtil.LoadImageFromFile(bar.ImgPhoto, facebookID));
					}
					else
					{
						imageURL = rankItemList[i].ImageUrl;
						if (imageURL != null && imageURL != string.Empty)
							StartCoroutine(apiUtil.LoadSWImageFromInternet(bar.ImgPhoto, facebookID, imageURL));
						else
							StartCoroutine(apiUtil.LoadFBImageFromInternet(bar.ImgPhoto, facebookID));
					}

					// Rows are reused between stages, so a highlight left from a previous list is
					// reset to the normal bar.
					if (myFacebookID == facebookID)
					{
						bar.spriteBarBG.spriteName = "Leaderboard_my_bar";
					}
					else if (bar.spriteBarBG.spriteName == "Leaderboard_my_bar")
						bar.spriteBarBG.spriteName = "Leaderboard_bar";
				}
				else
				{
					// Items without an id get the default photo and never the player highlight.
					bar.ImgPhoto.mainTexture = imgPhoto;
					if (bar.spriteBarBG.spriteName == "Leaderboard_my_bar")
						bar.spriteBarBG.spriteName = "Leaderboard_bar";
				}
			}
			// Unused rows are moved out of the grid to this object and shifted to x -1000 so the
			// grid's reposition lays out only the filled rows.
			if (howMany < globalRows.Length)
			{
				for (int i = howMany; i < globalRows.Length; i++)
				{
					globalRows[i].transform.parent = transform;
					
					globalRows[i].transform.localPosition = new Vector3(-1000, globalRows[i].transform.localPosition.y, globalRows[i].transform.localPosition.z);
				}
			}
			GUIGridGlobalUIGrid.repositionNow = true;
			StartCoroutine(RefreshyPlayerNames(globalRows));
		}
	}
	
	/// <summary>
	/// After 0.1 seconds appends a space to every row's name label, including rows currently
	/// outside the grid.
	/// </summary>
	private IEnumerator RefreshyPlayerNames(GUIGLB_bar[] bars)
	{
		yield return new WaitForSeconds(0.1f);
		for (int i=0; i<bars.Length; i++)
		{
			bars[i].LblName.text = bars[i].LblName.text + " ";
		}
	}

	/// <summary>
	/// Fills the friends rows exactly as DisplayGlobalRankList fills the global rows, using
	/// friendRows and the friends grid.
	/// </summary>
	public void DisplayFriendsRankList(List<RankItem> rankItemList)
	{
		if (rankItemList != null)
		{
			GUIGLB_bar bar;
			string facebookID = string.Empty;
			string imageURL = string.Empty;
			APIUtil apiUtil = APIUtil.GetInstance();
			string myFacebookID = gameUtil.GetFacebookID();
			int howMany = 0;
			
			if (gameUtil.HasLoggedInSinaWeibo())
				myFacebookID = apiUtil.SetSinaWeiboIdForDB(gameUtil.GetSinaWeiboID());

			howMany = rankItemList.Count;
			
			if (howMany > friendRows.Length)
				howMany = friendRows.Length;

			for (int i = 0; i < howMany; i++)
			{
				bar = friendRows[i];
				
				bar.transform.parent = GUIGridFriendUIGrid.transform;

				bar.LblRank.text = (i+1).ToString();
				bar.LblName.text = rankItemList[i].Nickname;
				bar.LblScore.text = gameUtil.GetScoreStringWithoutUnit(rankItemList[i].Score, data.scorePoint, data.scoreUnit);

				facebookID = rankItemList[i].FacebookId;
				
				if (facebookID != null && facebookID != string.Empty)
				{
					if (apiUtil.IsImageExist(facebookID))
					{
						StartCoroutine(apiUtil.LoadImageFromFile(bar.ImgPhoto, facebookID));
					}
					else
					{
						imageURL = rankItemList[i].ImageUrl;
						if (imageURL != null && imageURL != string.Empty)
							StartCoroutine(apiUtil.LoadSWImageFromInternet(bar.ImgPhoto, facebookID, imageURL));
						else
							StartCoroutine(apiUtil.LoadFBImageFromInternet(bar.ImgPhoto, facebookID));
					}

					if (myFacebookID == facebookID)
					{
						bar.spriteBarBG.spriteName = "Leaderboard_my_bar";
					}
					else if (bar.spriteBarBG.spriteName == "Leaderboard_my_bar")
						bar.spriteBarBG.spriteName = "Leaderboard_bar";
				}
				else
				{
					bar.ImgPhoto.mainTexture = imgPhoto;
					if (bar.spriteBarBG.spriteName == "Leaderboard_my_bar")
						bar.spriteBarBG.spriteName = "Leaderboard_bar";
				}
			}
			if (howMany < friendRows.Length)
			{
				for (int i=howMany; i<friendRows.Length; i++)
				{
					friendRows[i].transform.parent = transform;
					
					friendRows[i].transform.localPosition = new Vector3(-1000, friendRows[i].transform.localPosition.y, friendRows[i].transform.localPosition.z);
				}
			}
			GUIGridFriendUIGrid.repositionNow = true;
			StartCoroutine(RefreshyPlayerNames(friendRows));
		}
	}
	
	private void BtnBackClicked()
	{
		AudioUtil.GetInstance().PlayButtonClickedSound();
		gameUtil.GoToPage(gameObject, guiMainMenu.gameObject);
	}
	
	// Facebook Login
	private void BtnFacebookLoginClicked()
	{
		// The controller gets this page as its reference, and LoginCallback reports the outcome;
		// the event is tracked even when no controller exists.
		AudioUtil.GetInstance().PlayButtonClickedSound();
		FacebookController fc = gameUtil.GetFacebookController();
		if (fc != null)
		{
			fc.SetReferences(null, null, this);
			fc.Login();
		}
		gameUtil.TrackEvent("Global Leaderboard - Facebook Login", null);
	}
	/// <summary>
	/// Shows a localized success or failure message for the network used, then sets the login flag
	/// and the button to match the result.
	/// </summary>
	public void LoginCallback(bool success, bool isFacebook)
	{
		Localization loc = Localization.instance;
		string[] btns = {loc.Get("ok")};
		string title = string.Empty;
		string body = string.Empty;

		if (isFacebook)
		{
			title = "Facebook";
			body = loc.Get("fb_login_success");
			if (!success)
				body = loc.Get("fb_login_fail");
		}
		else
		{
			title = loc.Get("sina_weibo");
			body = loc.Get("sw_login_success");
			if (!success)
				body = loc.Get("sw_login_fail");
		}
		
		// The dialog's button callback does nothing, so the message only informs.
		NativeDialogs.Instance.ShowMessageBox(title, body, btns, true,
															  (string button) => {
		});
		
		if (success)
		{
			// The main menu's own login button is refreshed too, so both pages show the same
			// state.
			hasLoggedSN = true;
			
			// Refresh the fb button on the menu
			if (guiMainMenu != null)
				guiMainMenu.RefreshFacebookButton();
		}
		else
		{
			hasLoggedSN = false;
		}
		
		RefreshFacebookLoginButton();
	}

	public void GetFriendScoreList()
	{
		// Does nothing until a Facebook or Sina Weibo login is known.
		if (hasLoggedSN)
			StartCoroutine(APIUtil.GetInstance().GetFriendsScoreList(null, this, gameUtil.gameList[currentStage-1]));
	}

	private bool IsRoomUnlocked()
	{
		// A stage of 0 or less is treated as locked, which keeps the gameList index from going
		// negative.
		if(currentStage-1 >=0){
			int gameLevel = gameUtil.gameList[currentStage-1];
			// A lock value of 0 means unlocked; any other value counts as locked.
			if (gameUtil.GetGameUtilisRoomLock(gameLevel) == 0)
			{
				return true;
			}
		}

		return false;
	}

	private void BtnPlayClicked()
	{
		AudioUtil.GetInstance().PlayButtonClickedSound();

		if(IsRoomUnlocked()){
			int gameLvl = gameUtil.gameList[currentStage-1];
			// Stores both the level id and its 0-based list index before the game name page loads.
			gameUtil.gameLevel = (Level)gameLvl;
			gameUtil.currentGameListIndex = currentStage - 1;

			setCurrentSelectionPage();
			gameUtil.isRetryGame = false;
			gameUtil.GoToGameNamePage(gameObject, guiLoading);
		}
	}

	/// <summary>
	/// Maps the stage to a selection page of six stages each: 1-6 gives 0, 7-12 gives 1, 13-18
	/// gives 2 and 19 or more gives 3; stage 14 lands on page 2.
	/// </summary>
	private void setCurrentSelectionPage()
	{
		if(currentStage>=19)
			gameUtil.currentSelectionPage = 3;
		else if(currentStage>12 && currentStage <=18)
			gameUtil.currentSelectionPage = 2;
		else if(currentStage>6 && currentStage <=12)
			gameUtil.currentSelectionPage = 1;
		else
			gameUtil.currentSelectionPage = 0;
	}
}
