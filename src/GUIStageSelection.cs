/*
 * Drives a paged stage-selection screen whose click handlers split the stage buttons into four
 * groups of six, with paging dots, goal bars that tween up and down, one-time hint dialogs and a
 * 200-coin unlock. Start hooks the page click handlers and runs InitThings, which builds the
 * buttons through InitButtons, moves the list to the page stored in gameUtil.currentSelectionPage,
 * sets dots, goal bars, pass dialog and drag tutorial, and enables Update after 0.3 s. Update
 * follows the child centered by UICenterOnChild and, whenever its name changes, stores the new
 * page index and refreshes the dots, goal bars and pass dialog. A page click hit-tests the pointer
 * against that page's buttons and calls PlayClicked, which either starts the stage or, on the
 * button flagged as next to unlock, opens an unlock dialog that can spend coins. All progress
 * state (locks, scores, dialog-shown flags, current page) lives on the GameUtil singleton, and the
 * rest on ShopUtil.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class GUIStageSelection : MonoBehaviour {
	/// <summary>
	/// Loading page passed to GoToMainMenu and GoToShopPage when leaving this screen.
	/// </summary>
	public GameObject guiLoading;
	public GUIStageName guiStageName;
	public Camera mainCamera;
	public GameObject pageEasy;
	public GameObject pageNormal;
	public GameObject pageHard;
	public GameObject pageInsane;
	/// <summary>
	/// Each button's UISprite children are read by position from GetComponentsInChildren: 0 takes
	/// the level icon, 1 the cover, 2 the score, 3 and 4 show together at grade 6, 5 marks the next
	/// stage to unlock, and 6 shows on an unplayed, unlocked stage. The prefab hierarchy must keep
	/// that order.
	/// </summary>
	public GameObject[] buttonList;
	/// <summary>
	/// Full width and height of a button's clickable rectangle in the local space of list; the
	/// click handlers test half of it on each side of the button's centre.
	/// </summary>
	public Vector2 frameSize;
	public Transform list;
	public GameObject dialogCheats;
	public GameObject img3s;
	public GameObject img10s;
	public GameObject imgInsaneS;
	/// <summary>
	/// Rebuilt all false in InitThings with one slot per gameList entry; PlayClicked refuses to
	/// start a stage whose slot is true.
	/// </summary>
	public bool[] isComingSoon;
	private GameUtil gameUtil;
	private ShopUtil shopUtil;
	/// <summary>
	/// Three goal bars; updateGoalBar raises bar 0, 1 or 2 when page 1, 2 or 3 is centered.
	/// </summary>
	public TweenPosition[] ImgGoalBar;

	public UIGrid uiGridGUIGridMenu;
	public SpringPanel springPanelList;
	public GameObject[] page;
	public GameObject dotList;
	public UISprite[] dot;

	/// <summary>
	/// True lays out buttons from gameUtil.gameList; false shows the levels from marginIndex upward
	/// instead.
	/// </summary>
	private bool isProductionList = true;
	private int[] gameList = null;
	/// <summary>
	/// Buttons at this index and above are hidden in the production layout. In the other layout,
	/// button i shows level i + 24.
	/// </summary>
	private int marginIndex = 24;
	/// <summary>
	/// Count of leading unlocked entries in gameList, which is also the index of the first locked
	/// stage; its button gets sprite 5 and is the one payCheatUnlockRoom unlocks.
	/// </summary>
	private int unlockBtnRoom;
	public AudioClip audioGameStart;
	public GameObject dragTur;
	public GameObject ImgBlack;
	UICenterOnChild UICoc = null;
	/// <summary>
	/// Name of the last centered page child; Update compares against it so page changes are handled
	/// once rather than every frame.
	/// </summary>
	private string lastPageName = string.Empty;
	public bool IsProductionList {
		set {
			isProductionList = value;
		}
	}
	bool isDisplayingTutorial = false;

	/// <summary>
	/// Stays false until InitThings has waited 0.3 s. Update reads UICoc without a null check, so
	/// it depends on InitThings having found the UICenterOnChild first.
	/// </summary>
	bool startUpdate = false;

	private void Awake () {
		gameUtil = GameUtil.GetInstance ();
		shopUtil = ShopUtil.GetInstance ();
	}

	// Use this for initialization
	private void Start () {
		// Clicks are caught on the whole page object and resolved to a button by position in the
		// handlers, not by per-button listeners.
		UIEventListener.Get(pageEasy).onClick += PageEasyClickEvent;
		UIEventListener.Get(pageNormal).onClick += PageNormalClickEvent;
		UIEventListener.Get(pageHard).onClick += PageHardClickEvent;
		UIEventListener.Get(pageInsane).onClick += PageInsaneClickEvent;
		startUpdate = false;
		// If the object is inactive here the coroutine never runs, startUpdate stays false and
		// Update does nothing.
		if(gameObject.activeInHierarchy) StartCoroutine (InitThings ());
		//pass unlocked notification
		isShowedNormalPass = false;
		isShowedHardPass = false;
		isShowedInsanePass = false;


	}

	/// <summary>
	/// Set when the matching pass dialog shows; since they are only reset in Start, each dialog
	/// appears at most once per lifetime of this component.
	/// </summary>
	bool isShowedNormalPass = false;
	bool isShowedHardPass = false;
	bool isShowedInsanePass = false;

	// Update is called once per frame
	void Update () {
		if (startUpdate) {
			// When no child is centered, the only correction is forcing the first dot on while the
			// stored page is 0 or less.
			if (UICoc.centeredObject != null) {
				if (lastPageName != UICoc.centeredObject.name) {
					lastPageName = UICoc.centeredObject.name;
					// Child names Page1 to Page4 map to page indices 0 to 3; any other name is
					// treated as page 0.
					switch (lastPageName) {
					case "Page1":
						gameUtil.currentSelectionPage = 0;
						dot [0].spriteName = "dot_active";
						dot [1].spriteName = "dot_inactive";
						dot [2].spriteName = "dot_inactive";
						dot [3].spriteName = "dot_inactive";
						break;
					case "Page2":
						gameUtil.currentSelectionPage = 1;
						dot [0].spriteName = "dot_inactive";
						dot [1].spriteName = "dot_active";
						dot [2].spriteName = "dot_inactive";
						dot [3].spriteName = "dot_inactive";
						break;
					case "Page3":
						gameUtil.currentSelectionPage = 2;
						dot [0].spriteName = "dot_inactive";
						dot [1].spriteName = "dot_inactive";
						dot [2].spriteName = "dot_active";
						dot [3].spriteName = "dot_inactive";
						break;
					case "Page4":
						gameUtil.currentSelectionPage = 3;
						dot [0].spriteName = "dot_inactive";
						dot [1].spriteName = "dot_inactive";
						dot [2].spriteName = "dot_inactive";
						dot [3].spriteName = "dot_active";
						break;
					default:
						gameUtil.currentSelectionPage = 0;
						dot [0].spriteName = "dot_active";
						dot [1].spriteName = "dot_inactive";
						dot [2].spriteName = "dot_inactive";
						dot [3].spriteName = "dot_inactive";
						break;
					}
					// These run once per page change, so a pass dialog cannot repeat every frame
					// while a page stays centered.
					updateGoalBar ();
					ShowPassRequestDialog ();
				}
			} else {
				if(gameUtil.currentSelectionPage <= 0){
					dot [0].spriteName = "dot_active";
					dot [1].spriteName = "dot_inactive";
					dot [2].spriteName = "dot_inactive";
					dot [3].spriteName = "dot_inactive";
				}
			}

			// The drag tutorial shown on the first page is dismissed as soon as the user moves to
			// any later page.
			if(isDisplayingTutorial){
				if(gameUtil.currentSelectionPage > 0){
					dragTur.SetActive(false);
					ImgBlack.SetActive (false);
					isDisplayingTutorial = false;
				}
			}

			// Escape (the Android back button in Unity) or Backspace leaves for the main menu.
			if (Input.GetKeyUp (KeyCode.Escape) || Input.GetKeyUp(KeyCode.Backspace)) {
				BtnBackClicked ();
			}
		}
	}


	IEnumerator InitThings() {

		// Resets every coming-soon flag, sized to the current gameList.
		isComingSoon = new bool[gameUtil.gameList.Length];
		for (int i = 0; i < isComingSoon.Length; i++) {
			isComingSoon[i] = false;
		}

		// Clears the retry counter each time the screen is set up.
		gameUtil.totalCurrentRetryTimes = 0;

		InitButtons ();

		// Each bar gets its tween range from y -39 to 39, stays disabled and is shown. The visible
		// movement afterwards comes from the HOTween calls in updateGoalBar.
		for(int i = 0; i < ImgGoalBar.Length; i++) {
			ImgGoalBar [i].enabled = false;
			ImgGoalBar [i].from = new Vector3(0,-39,-2);
			ImgGoalBar [i].to = new Vector3(0,39,-2);
			ImgGoalBar [i].Reset ();
			ImgGoalBar [i].gameObject.SetActive (true);
		}
		dotList.SetActive (true);

		//set default page
		springPanelList.target.x = -(uiGridGUIGridMenu.cellWidth * gameUtil.currentSelectionPage);
		// Enabling the SpringPanel slides the list to the target x set just above, which is minus
		// cellWidth times the page index. With a cellWidth of 640 and page 2, the target is -1280.
		springPanelList.enabled = true;

		//UICenterOnChild
		if (UICoc == null) {
			// Looked up only on the first run; later runs reuse the cached component.
			UICoc = uiGridGUIGridMenu.gameObject.GetComponent<UICenterOnChild> ();
		}
		if (UICoc != null) {
			if (UICoc.centeredObject != null) {
				lastPageName = UICoc.centeredObject.name;
			}
		}

		//init dot
		switch (gameUtil.currentSelectionPage) {
		// Each numbered case writes back the page it matched, so only the default branch changes
		// the value. Any stored page outside 0 to 3 becomes 0 before updateGoalBar and Update read
		// it.
		case 0:
			gameUtil.currentSelectionPage = 0;
			dot [0].spriteName = "dot_active";
			dot [1].spriteName = "dot_inactive";
			dot [2].spriteName = "dot_inactive";
			dot [3].spriteName = "dot_inactive";
			break;
		case 1:
			gameUtil.currentSelectionPage = 1;
			dot [0].spriteName = "dot_inactive";
			dot [1].spriteName = "dot_active";
			dot [2].spriteName = "dot_inactive";
			dot [3].spriteName = "dot_inactive";
			break;
		case 2:
			gameUtil.currentSelectionPage = 2;
			dot [0].spriteName = "dot_inactive";
			dot [1].spriteName = "dot_inactive";
			dot [2].spriteName = "dot_active";
			dot [3].spriteName = "dot_inactive";
			break;
		case 3:
			gameUtil.currentSelectionPage = 3;
			dot [0].spriteName = "dot_inactive";
			dot [1].spriteName = "dot_inactive";
			dot [2].spriteName = "dot_inactive";
			dot [3].spriteName = "dot_active";
			break;
		default:
			gameUtil.currentSelectionPage = 0;
			dot [0].spriteName = "dot_active";
			dot [1].spriteName = "dot_inactive";
			dot [2].spriteName = "dot_inactive";
			dot [3].spriteName = "dot_inactive";
			break;
		}
		// Update acts only on a change of the centered page, so the stored page's goal bar and pass
		// dialog are set here.
		updateGoalBar ();
		ShowPassRequestDialog ();

		isDisplayingTutorial = false;
		// The tutorial applies while the first stage has never been played, the second is still
		// locked and currentPlayerLevel equals 0. It only shows while on the first page, and then
		// it also blocks first-page clicks.
		if (!gameUtil.GetGameUtilIsPlayed (gameUtil.gameList[0]) && gameUtil.GetGameUtilisRoomLock (gameUtil.gameList[1]) == 1 && gameUtil.currentPlayerLevel == 0) {
			if (gameUtil.currentSelectionPage > 0) {
				dragTur.SetActive (false);
			} else {
				dragTur.SetActive (true);
				ImgBlack.SetActive (true);
				isDisplayingTutorial = true;
			}
		} else {
			dragTur.SetActive (false);
		}


		// Update stays idle for 0.3 s after setup, and is enabled only if the object is still
		// active after the wait.
		yield return new WaitForSeconds (0.3f);
		if(gameObject.activeInHierarchy) startUpdate = true;
	}

	/// <summary>
	/// Marks a button as coming soon: locks its room in gameUtil, keeps the icon, hides sprites 3
	/// to 6, sets the cover sprite name from a localization key and sets the isComingSoon flag that
	/// PlayClicked checks.
	/// </summary>
	private void setStageComingSoon(int buttonIndex) {
		gameUtil.SetGameUtilisRoomLock (gameUtil.gameList [buttonIndex], 1);

		UISprite[] spriteCollections = buttonList[buttonIndex].GetComponentsInChildren<UISprite> ();
		spriteCollections[0].spriteName = gameUtil.GetLevelIconName((Level)gameUtil.gameList[buttonIndex]);
		spriteCollections[3].enabled = false;
		spriteCollections[4].enabled = false;
		spriteCollections[5].enabled = false;
		spriteCollections[6].enabled = false;
		spriteCollections[1].spriteName = Localization.instance.Get("GUIStageSelection_stage_cover_coming");

		isComingSoon [buttonIndex] = true;
	}

	private void InitButtons () {
		// Refreshes currentPlayerLevel before the switches below read it.
		gameUtil.SetPlayerLevel ();
		if (isProductionList) {
			unlockBtnRoom = 0;
			// buttonList must hold at least as many entries as gameList, because button i always
			// shows gameList[i].
			for (int i = 0; i < gameUtil.gameList.Length; i++) {
				if (!buttonList[i].activeInHierarchy)
					buttonList[i].SetActive (true);
				UISprite[] spriteCollections = buttonList[i].GetComponentsInChildren<UISprite> ();
				spriteCollections[0].spriteName = gameUtil.GetLevelIconName((Level)gameUtil.gameList[i]);
				spriteCollections[3].enabled = false;
				spriteCollections[4].enabled = false;
				spriteCollections[5].enabled = false;
				spriteCollections[6].enabled = true;
				// A played stage hides the unplayed sprite and shows its score sprite; grade 6
				// also switches to the plain cover and shows sprites 3 and 4.
				if (gameUtil.GetGameUtilIsPlayed (gameUtil.gameList [i])) {
					spriteCollections [6].enabled = false;
					spriteCollections[2].enabled = true;
					spriteCollections[2].spriteName = gameUtil.GetScoreName (gameUtil.gameList[i]);
					if (gameUtil.GetGameUtilScoreAllGrade (gameUtil.gameList [i]) == 6) {
						if(spriteCollections[1].spriteName != "stage_cover")
							spriteCollections[1].spriteName = "stage_cover";
						spriteCollections[3].enabled = true;
						spriteCollections[4].enabled = true;
					}
				} 
				// The lock check runs after the played check, so a locked stage gets the lock
				// cover and loses sprite 6 whatever its play state.
				if (gameUtil.GetGameUtilisRoomLock (gameUtil.gameList [i]) == 1) {
					if(spriteCollections[1].spriteName != "stage_cover_lock")
						spriteCollections[1].spriteName = "stage_cover_lock";
					spriteCollections[6].enabled = false;
				} else {
					if(spriteCollections[1].spriteName != "stage_cover")
						spriteCollections[1].spriteName = "stage_cover";
				}
			}

			// Counts unlocked stages from the start until the first locked one. Lock states
			// 0,0,0,1,… give 3, so button 3 gets the unlock marker; if all are unlocked the count
			// equals the length and no marker is shown.
			for (int i = 0; i < gameUtil.gameList.Length; i++) {
				if(gameUtil.GetGameUtilisRoomLock (gameUtil.gameList [i]) == 0){
					unlockBtnRoom = i + 1;
				}else{
					break;
				}
			}
			if (unlockBtnRoom < gameUtil.gameList.Length) {
				UISprite[] spriteCollections = buttonList[unlockBtnRoom].GetComponentsInChildren<UISprite> ();
				spriteCollections[5].enabled = true;
			}

			// Picks which of the three star images to show for the player's level; any level not
			// listed hides all three.
			switch (gameUtil.currentPlayerLevel) {
			case PlayerLevel.Easy:
				img3s.SetActive (true);
				img10s.SetActive (true);
				imgInsaneS.SetActive (true);
				break;
			case PlayerLevel.Normal:
				img3s.SetActive (false);
				img10s.SetActive (true);
				imgInsaneS.SetActive (true);
				break;
			case PlayerLevel.Hard:
				img3s.SetActive (false);
				img10s.SetActive (false);
				imgInsaneS.SetActive (true);
				break;
			default:
				imgInsaneS.SetActive (false);
				img10s.SetActive (false);
				img3s.SetActive (false);
				break;
			}

			// Hides the buttons beyond the production range.
			for (int i = marginIndex; i < buttonList.Length; i++) {
				if(buttonList[i].activeInHierarchy)
					buttonList[i].SetActive (false);
			}

			Localization L = Localization.instance;
			string positiveBtnText = L.Get ("ok");

			// A first locked stage at index 2, 7 or 13 triggers a one-time challenge dialog, and
			// 6, 12 or 18 a one-time next-step dialog, each only for the matching player level.
			// The gameUtil flag is set before the dialog opens, so it never shows twice.
			switch (unlockBtnRoom) {
			case 2:
				string title,message;
				if (gameUtil.currentPlayerLevel == PlayerLevel.Easy) {
					title = L.Get ("Dialog_stage_selection_challenge_0_title");
					message = L.Get ("Dialog_stage_selection_challenge_0_1") + " " + gameUtil.levelNormalNeedStar +
						" " + L.Get ("Dialog_stage_selection_challenge_0_2");

					if (!gameUtil.isShowChallenge [0]) {
						gameUtil.isShowChallenge [0] = true;
						string[] buttonNames = {positiveBtnText};
						NativeDialogs.Instance.ShowMessageBox (title, message, buttonNames, true,
							delegate(string button){
								//close
							}
						);
					}
				}

				break;
			case 7:
				if (gameUtil.currentPlayerLevel == PlayerLevel.Normal) {
					title = L.Get ("Dialog_stage_selection_challenge_1_title");
					message = L.Get ("Dialog_stage_selection_challenge_1_1") + " " + gameUtil.levelHardNeedStar +
						" " + L.Get ("Dialog_stage_selection_challenge_1_2");

					if (!gameUtil.isShowChallenge [1]) {
						gameUtil.isShowChallenge [1] = true;
						string[] buttonNames = {positiveBtnText};
						NativeDialogs.Instance.ShowMessageBox (title, message, buttonNames, true,
							delegate(string button){
								//close
							}
						);

					}
				}

				break;
			case 13:
				if (gameUtil.currentPlayerLevel == PlayerLevel.Hard) {
					title = L.Get ("Dialog_stage_selection_challenge_2_title");
					message = L.Get ("Dialog_stage_selection_challenge_2_1") + " " + gameUtil.levelInsaneNeedStar +
						" " + L.Get ("Dialog_stage_selection_challenge_2_2");

					if (!gameUtil.isShowChallenge [2]) {
						gameUtil.isShowChallenge [2] = true;
						string[] buttonNames = {positiveBtnText};
						NativeDialogs.Instance.ShowMessageBox (title, message, buttonNames, true,
							delegate(string button){
								//close
							}
						);
					}
				}

				break;
			case 6:
				if (gameUtil.currentPlayerLevel == PlayerLevel.Easy) {
					// The next-step hint also requires the last stage of the page, gameList[5], to
					// have been played.
					if (gameUtil.GetGameUtilIsPlayed (gameUtil.gameList [5])) {
						title = L.Get ("Dialog_stage_selection_nextS_0_title");
						message = L.Get ("Dialog_stage_selection_nextS_0_1") + " " + gameUtil.levelNormalNeedStar +
							" " + L.Get ("Dialog_stage_selection_nextS_0_2");

						if (!gameUtil.isShowedNextS [0]) {
							gameUtil.isShowedNextS [0] = true;
							string[] buttonNames = {positiveBtnText};
							NativeDialogs.Instance.ShowMessageBox (title, message, buttonNames, true,
								delegate(string button){
									//close
								}
							);
						}

					}
				}

				break;
			case 12:
				if (gameUtil.currentPlayerLevel == PlayerLevel.Normal) {
					if (gameUtil.GetGameUtilIsPlayed (gameUtil.gameList [11])) {
						title = L.Get ("Dialog_stage_selection_nextS_1_title");
						message = L.Get ("Dialog_stage_selection_nextS_1_1") + " " + gameUtil.levelHardNeedStar +
							" " + L.Get ("Dialog_stage_selection_nextS_1_2");

						if (!gameUtil.isShowedNextS [1]) {
							gameUtil.isShowedNextS [1] = true;
							string[] buttonNames = {positiveBtnText};
							NativeDialogs.Instance.ShowMessageBox (title, message, buttonNames, true,
								delegate(string button){
									//close
								}
							);
						}


					}

				}

				break;
			case 18:
				if (gameUtil.currentPlayerLevel == PlayerLevel.Hard) {
					if (gameUtil.GetGameUtilIsPlayed (gameUtil.gameList [17])) {
						title = L.Get ("Dialog_stage_selection_nextS_2_title");
						message = L.Get ("Dialog_stage_selection_nextS_2_1") + " " + gameUtil.levelInsaneNeedStar +
							" " + L.Get ("Dialog_stage_selection_nextS_2_2");

						if (!gameUtil.isShowedNextS [2]) {
							gameUtil.isShowedNextS [2] = true;
							string[] buttonNames = {positiveBtnText};
							NativeDialogs.Instance.ShowMessageBox (title, message, buttonNames, true,
								delegate(string button){
									//close
								}
							);
						}

					}

				}

				break;
			default:
				break;
			}
		} else {
			// Button i shows level i + marginIndex; one button is used per level icon beyond that
			// margin.
			int buttonNum = gameUtil.levelIcons.Length - marginIndex;
			for (int i = 0; i < buttonNum; i++) {
				if (!buttonList[i].activeInHierarchy)
					buttonList[i].SetActive (true);
				UISprite[] spriteCollections = buttonList[i].GetComponentsInChildren<UISprite> ();
				spriteCollections[0].spriteName = gameUtil.GetLevelIconName((Level)(i + marginIndex));
				spriteCollections[3].enabled = false;
				spriteCollections[4].enabled = false;
				if (gameUtil.GetGameUtilisRoomLock (i + marginIndex) == 1) {
					if(spriteCollections[1].spriteName != "stage_cover_lock")
						spriteCollections[1].spriteName = "stage_cover_lock";
				} else {
					if(spriteCollections[1].spriteName != "stage_cover")
						spriteCollections[1].spriteName = "stage_cover";
				}
				// The score sprite shows only when the level's grade is nonzero, and grade 6 also
				// adds the plain cover and sprites 3 and 4.
				if (gameUtil.GetGameUtilScoreAllGrade (i + marginIndex) != 0) {
					spriteCollections[2].enabled = true;
					spriteCollections[2].spriteName = gameUtil.GetScoreName (i + marginIndex);
					if (gameUtil.GetGameUtilScoreAllGrade (i + marginIndex) == 6) {
						if(spriteCollections[1].spriteName != "stage_cover")
							spriteCollections[1].spriteName = "stage_cover";
						spriteCollections[3].enabled = true;
						spriteCollections[4].enabled = true;
					}
				} else {
					spriteCollections[2].enabled = false;
				}
			}

			// Hides all buttons past the number of levels shown.
			for (int i = buttonNum; i < buttonList.Length; i++) {
				if(buttonList[i].activeInHierarchy)
					buttonList[i].SetActive (false);
			}
		}

	}


	/// <summary>
	/// Tweens each goal bar's localPosition over 0.3 s with EaseOutCubic. On page 0 all three go
	/// down to y -39. On page k (1 to 3), bar k-1 rises to y 39 only while the player level is
	/// below that page's tier, and its first sprite gets depth 4 against 3 for the others so it
	/// draws on top. On page 2, for example, bar 1 rises for Easy or Normal players but stays down
	/// for Hard. Every other bar is lowered. When no bar rises, depths are left as they were.
	/// </summary>
	private void updateGoalBar() {
		float speed = 0.3f;
		// Only the first UISprite of each bar is used, for the depth changes.
		UISprite[] sprites0 = ImgGoalBar[0].GetComponentsInChildren<UISprite>();
		UISprite[] sprites1 = ImgGoalBar[1].GetComponentsInChildren<UISprite>();
		UISprite[] sprites2 = ImgGoalBar[2].GetComponentsInChildren<UISprite>();
		TweenParms parms;

		switch (gameUtil.currentSelectionPage) {
		case 0:
			parms = new TweenParms()
				.Prop("localPosition", new Vector3(0, -39, -2))
				.Ease(EaseType.EaseOutCubic);
			HOTween.To(ImgGoalBar[0].transform, speed, parms);
			parms = new TweenParms()
				.Prop("localPosition", new Vector3(0, -39, -2))
				.Ease(EaseType.EaseOutCubic);
			HOTween.To(ImgGoalBar[1].transform, speed, parms);

			parms = new TweenParms()
				.Prop("localPosition", new Vector3(0, -39, -2))
				.Ease(EaseType.EaseOutCubic);
			HOTween.To(ImgGoalBar[2].transform, speed, parms);
			break;
		case 1:
			if (gameUtil.currentPlayerLevel == PlayerLevel.Easy) {
				parms = new TweenParms()
					.Prop("localPosition", new Vector3(0, 39, -2))
					.Ease(EaseType.EaseOutCubic);
				HOTween.To(ImgGoalBar[0].transform, speed, parms);

				sprites0[0].depth = 4;
				sprites1[0].depth = 3;
				sprites2[0].depth = 3;
			} else {
				parms = new TweenParms()
					.Prop("localPosition", new Vector3(0, -39, -2))
					.Ease(EaseType.EaseOutCubic);
				HOTween.To(ImgGoalBar[0].transform, speed, parms);
			}

			parms = new TweenParms()
				.Prop("localPosition", new Vector3(0, -39, -2))
				.Ease(EaseType.EaseOutCubic);
			HOTween.To(ImgGoalBar[1].transform, speed, parms);

			parms = new TweenParms()
				.Prop("localPosition", new Vector3(0, -39, -2))
				.Ease(EaseType.EaseOutCubic);
			HOTween.To(ImgGoalBar[2].transform, speed, parms);

			break;
		case 2:
			if (gameUtil.currentPlayerLevel == PlayerLevel.Easy || gameUtil.currentPlayerLevel == PlayerLevel.Normal) {
				parms = new TweenParms()
					.Prop("localPosition", new Vector3(0, 39, -2))
					.Ease(EaseType.EaseOutCubic);
				HOTween.To(ImgGoalBar[1].transform, speed, parms);

				sprites0[0].depth = 3;
				sprites1[0].depth = 4;
				sprites2[0].depth = 3;
			} else {
				parms = new TweenParms()
					.Prop("localPosition", new Vector3(0, -39, -2))
					.Ease(EaseType.EaseOutCubic);
				HOTween.To(ImgGoalBar[1].transform, speed, parms);
			}

			parms = new TweenParms()
				.Prop("localPosition", new Vector3(0, -39, -2))
				.Ease(EaseType.EaseOutCubic);
			HOTween.To(ImgGoalBar[0].transform, speed, parms);

			parms = new TweenParms()
				.Prop("localPosition", new Vector3(0, -39, -2))
				.Ease(EaseType.EaseOutCubic);
			HOTween.To(ImgGoalBar[2].transform, speed, parms);
			break;
		case 3:
			if (gameUtil.currentPlayerLevel == PlayerLevel.Easy || gameUtil.currentPlayerLevel == PlayerLevel.Normal || gameUtil.currentPlayerLevel == PlayerLevel.Hard) {
				parms = new TweenParms()
					.Prop("localPosition", new Vector3(0, 39, -2))
					.Ease(EaseType.EaseOutCubic);
				HOTween.To(ImgGoalBar[2].transform, speed, parms);

				sprites0[0].depth = 3;
				sprites1[0].depth = 3;
				sprites2[0].depth = 4;
			} else {
				parms = new TweenParms()
					.Prop("localPosition", new Vector3(0, -39, -2))
					.Ease(EaseType.EaseOutCubic);
				HOTween.To(ImgGoalBar[2].transform, speed, parms);
			}

			parms = new TweenParms()
				.Prop("localPosition", new Vector3(0, -39, -2))
				.Ease(EaseType.EaseOutCubic);
			HOTween.To(ImgGoalBar[0].transform, speed, parms);

			parms = new TweenParms()
				.Prop("localPosition", new Vector3(0, -39, -2))
				.Ease(EaseType.EaseOutCubic);
			HOTween.To(ImgGoalBar[1].transform, speed, parms);
			break;
		default:
			break;
		}

	}

	/// <summary>
	/// Shows a one-time hint when the player's level matches the centered page (Normal on 1, Hard
	/// on 2, Insane on 3). It also needs the last stage of the previous six unlocked and the first
	/// stage of the next six locked. For Normal that means gameList[5] unlocked and gameList[6]
	/// locked.
	/// </summary>
	private void ShowPassRequestDialog(){
		Localization L = Localization.instance;
		string positiveBtnText = L.Get ("ok");
		switch (gameUtil.currentPlayerLevel) {
		case PlayerLevel.Normal:
			if (gameUtil.GetGameUtilisRoomLock (gameUtil.gameList [5]) == 0 && gameUtil.GetGameUtilisRoomLock (gameUtil.gameList [6]) == 1 && gameUtil.currentSelectionPage == 1 && !isShowedNormalPass) {
				isShowedNormalPass = true;

				string title = L.Get ("Dialog_stage_selection_Pass_Normal_title");
				string message = L.Get ("Dialog_stage_selection_Pass_Normal");

				string[] buttonNames = {positiveBtnText};
				NativeDialogs.Instance.ShowMessageBox (title, message, buttonNames, true,
					delegate(string button){
						//close
					}
				);


			}
			break;
		case PlayerLevel.Hard:
			if (gameUtil.GetGameUtilisRoomLock (gameUtil.gameList [11]) == 0 && gameUtil.GetGameUtilisRoomLock (gameUtil.gameList [12]) == 1 && gameUtil.currentSelectionPage == 2 && !isShowedHardPass) {
				isShowedHardPass = true;

				string title = L.Get ("Dialog_stage_selection_Pass_Hard_title");
				string message = L.Get ("Dialog_stage_selection_Pass_Hard");

				string[] buttonNames = {positiveBtnText};
				NativeDialogs.Instance.ShowMessageBox (title, message, buttonNames, true,
					delegate(string button){
						//close
					}
				);


			}
			break;
		case PlayerLevel.Insane:
			if (gameUtil.GetGameUtilisRoomLock (gameUtil.gameList [17]) == 0 && gameUtil.GetGameUtilisRoomLock (gameUtil.gameList [18]) == 1 && gameUtil.currentSelectionPage == 3 && !isShowedInsanePass) {
				isShowedInsanePass = true;

				string title = L.Get ("Dialog_stage_selection_Pass_Insane_title");
				string message = L.Get ("Dialog_stage_selection_Pass_Insane");

				string[] buttonNames = {positiveBtnText};
				NativeDialogs.Instance.ShowMessageBox (title, message, buttonNames, true,
					delegate(string button){
						//close
					}
				);

			}

			break;
		default:
			break;
		}
	}


	private void PageEasyClickEvent (GameObject go) {
		// Turns the pointer into list's local space, so it can be compared with page position plus
		// button position.
		Vector3 posMouse = mainCamera.ScreenToWorldPoint (Input.mousePosition);
		posMouse = list.InverseTransformPoint (posMouse);
		for (int i = 0; i < 6; i ++) {
			// A button is hit when the pointer lies within half a frame of the page x plus button
			// x. With a page at 0, a button at 100 and a frame width of 120, x must be between 40
			// and 160; y is tested the same way. The first matching button wins.
			if (posMouse.x >= pageEasy.transform.localPosition.x + buttonList [i].transform.localPosition.x - frameSize.x/2) {
				if (posMouse.x <= pageEasy.transform.localPosition.x + buttonList [i].transform.localPosition.x + frameSize.x/2) {
					if (posMouse.y >= pageEasy.transform.localPosition.y + buttonList [i].transform.localPosition.y - frameSize.y/2) {
						if (posMouse.y <= pageEasy.transform.localPosition.y + buttonList [i].transform.localPosition.y + frameSize.y/2) {
							// Only first-page clicks are blocked while the drag tutorial is
							// visible.
							if(dragTur.activeSelf) return;
							PlayClicked (i);
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Same hit test as the first page, over buttons 6 to 11.
	/// </summary>
	private void PageNormalClickEvent (GameObject go) {
		Vector3 posMouse = mainCamera.ScreenToWorldPoint (Input.mousePosition);
		posMouse = list.InverseTransformPoint (posMouse);
		for (int i = 6; i < 12; i++) {
			if (posMouse.x >= pageNormal.transform.localPosition.x + buttonList [i].transform.localPosition.x - frameSize.x/2) {
				if (posMouse.x <= pageNormal.transform.localPosition.x + buttonList [i].transform.localPosition.x + frameSize.x/2) {
					if (posMouse.y >= pageNormal.transform.localPosition.y + buttonList [i].transform.localPosition.y - frameSize.y/2) {
						if (posMouse.y <= pageNormal.transform.localPosition.y + buttonList [i].transform.localPosition.y + frameSize.y/2) {
							PlayClicked (i);
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Same hit test, over buttons 12 to 17.
	/// </summary>
	private void PageHardClickEvent (GameObject go) {
		Vector3 posMouse = mainCamera.ScreenToWorldPoint (Input.mousePosition);
		posMouse = list.InverseTransformPoint (posMouse);
		for (int i = 12; i < 18; i++) {
			if (posMouse.x >= pageHard.transform.localPosition.x + buttonList [i].transform.localPosition.x - frameSize.x/2) {
				if (posMouse.x <= pageHard.transform.localPosition.x + buttonList [i].transform.localPosition.x + frameSize.x/2) {
					if (posMouse.y >= pageHard.transform.localPosition.y + buttonList [i].transform.localPosition.y - frameSize.y/2) {
						if (posMouse.y <= pageHard.transform.localPosition.y + buttonList [i].transform.localPosition.y + frameSize.y/2) {
							PlayClicked (i);
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Same hit test, over buttons 18 to 23.
	/// </summary>
	private void PageInsaneClickEvent (GameObject go) {
		Vector3 posMouse = mainCamera.ScreenToWorldPoint (Input.mousePosition);
		posMouse = list.InverseTransformPoint (posMouse);
		for (int i = 18; i < 24; i++) {
			if (posMouse.x >= pageInsane.transform.localPosition.x + buttonList [i].transform.localPosition.x - frameSize.x/2) {
				if (posMouse.x <= pageInsane.transform.localPosition.x + buttonList [i].transform.localPosition.x + frameSize.x/2) {
					if (posMouse.y >= pageInsane.transform.localPosition.y + buttonList [i].transform.localPosition.y - frameSize.y/2) {
						if (posMouse.y <= pageInsane.transform.localPosition.y + buttonList [i].transform.localPosition.y + frameSize.y/2) {
							PlayClicked (i);
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// level is the button index on entry; in production it maps through gameList to a Level value,
	/// while buttonIndex keeps it for isComingSoon and buttonList.
	/// </summary>
	private void PlayClicked (int level) {
		int buttonIndex = level;
		//for player check the game is lock
		bool isIndexOk = false;
		if (isProductionList) {
			// An out-of-range index leaves isIndexOk false, so no stage starts, though the unlock
			// check below still runs.
			if (level < gameUtil.gameList.Length) {
				isIndexOk = true;
				gameUtil.currentGameListIndex = buttonIndex;
				level = gameUtil.gameList [level];
			}
		} else {
			// The non-production path offsets by gameList.Length and accepts the result only below
			// levelIcons.Length.
			level += gameUtil.gameList.Length;
			if (level >= gameUtil.gameList.Length && level < gameUtil.levelIcons.Length) {
				isIndexOk = true;
			}
		}
		// Starts the stage only if the index is valid, the room is unlocked and the button is not
		// marked coming soon. isComingSoon is read only after the other checks pass.
		if(isIndexOk && gameUtil.GetGameUtilisRoomLock (level) == 0 && !isComingSoon[buttonIndex]) {
			AudioUtil.GetInstance ().PlaySoundEffect (audioGameStart);
			gameUtil.gameLevel = (Level)level;
			gameUtil.isRetryGame = false;
			// Goal bars and dots are hidden before switching to the stage-name page.
			for (int i = 0; i < ImgGoalBar.Length; i++) {
				ImgGoalBar[i].gameObject.SetActive (false);
			}
			dotList.SetActive (false);
			gameUtil.GoToPage (gameObject, guiStageName.gameObject);
		}

		// Runs whether or not a stage started: clicking the button that shows the unlock marker
		// opens the unlock dialog. The length check guards the index 5 read.
		UISprite[] spriteCollections = buttonList[buttonIndex].GetComponentsInChildren<UISprite> ();
		if (spriteCollections.Length >= 6 && spriteCollections [5].enabled) {
			AudioUtil.GetInstance().PlayButtonClickedSound();
			BtnUnlockClicked ();
		}
	}


	//-----------------------------------------------------------
	//payCheat unlock room
	private void payCheatUnlockRoom(){
		// Spends 200 coins to unlock gameList[unlockBtnRoom]. It then reruns InitButtons, which
		// moves the marker to the next locked stage and may fire that index's one-time dialog.
		if (shopUtil.Coins >= 200) {
			int unLockRoom = gameUtil.gameList [unlockBtnRoom];

			gameUtil.TrackEvent ("Stage Selection - Unlock Room", new System.Collections.Generic.Dictionary<string, object> {
				{ "room", ((Level)unLockRoom).ToString() }
			});
			shopUtil.UseCoins(200);
			gameUtil.SetGameUtilisRoomLock (unLockRoom, 0);

			InitButtons ();
		} else {
			// Without 200 coins, goes to the shop and hides the goal bars.
			gameUtil.TrackEvent ("Stage Selection - Go Shop", null);
			gameUtil.GoToShopPage (gameObject, guiLoading);
			for (int i = 0; i < ImgGoalBar.Length; i++) {
				ImgGoalBar[i].gameObject.SetActive (false);
			}
		}
	}

	private void BtnBackClicked () {
		AudioUtil.GetInstance ().PlayButtonClickedSound ();
		gameUtil.GoToMainMenu (gameObject, guiLoading, false);
	}

	private void BtnUnlockClicked () {
		Localization L = Localization.instance;

		// Logs the coin balance with every unlock click.
		gameUtil.TrackEvent ("Stage Selection - Unlock Clicked", new System.Collections.Generic.Dictionary<string, object> {
			{ "coins", shopUtil.Coins.ToString() }
		});
		string buttonConfirmText;
		string message, title;

		// Only the dialog wording depends on the balance. Either confirm button calls
		// payCheatUnlockRoom, which checks the 200-coin threshold again and sends a short player
		// to the shop.
		if (shopUtil.Coins < 200) {
			buttonConfirmText = L.Get ("Dialog_not_enough_cheats_btn_yes");
			title = L.Get ("Dialog_not_enough_cheats_title");
			message = L.Get ("Dialog_not_enough_cheats");
		} else {
			buttonConfirmText = L.Get ("Dialog_stage_selection_unlock_btn_yes");
			title = L.Get ("Dialog_stage_selection_unlock_title");
			message = L.Get ("Dialog_stage_selection_unlock");
		}

		string[] buttonNames = {L.Get ("no"), buttonConfirmText};
		NativeDialogs.Instance.ShowMessageBox(title,message,buttonNames,true,
			delegate(string button) {
				// The pressed button is identified by its label text, so the confirm action fires
				// only when the label matches buttonNames[1].
				if (button == buttonNames [1]) {
					payCheatUnlockRoom();
				}
		});
	}
}
