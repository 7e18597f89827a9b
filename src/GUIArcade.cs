/*
 * Runs an arcade-machine stage picker. On start it loads saved progress, finds the difficulty tier
 * of the current arcade stage, and builds a shuffled list of that tier's uncleared stage ids. A
 * dialog coroutine then either goes straight to the tier's last stage or spawns one bubble per
 * list entry. After that, a timed sequence drives the wind triggers through isWindStop, upForce
 * and directionForce, which Update applies every frame. The exit trigger calls stop with the first
 * bubble out; stop records the chosen game in GameUtil, removes the other clones and switches to
 * the stage name page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class GUIArcade : MonoBehaviour {
	public AudioClip audioBubbleCollise;
	public AudioClip audioMachineStart;
	public AudioClip audioWind;

	public arcade_machine_Trigger_addForce windFront;
	public arcade_machine_Trigger_addForce windBack;
	public arcade_machine_Trigger_addForce windLeft;
	public arcade_machine_Trigger_addForce windRight;
	public arcade_machine_Trigger_addForce windMid;
	public GameObject windMidBack;
	public GameObject botDoor;
	/// <summary>
	/// When true, setForceOfWind zeroes all five wind forces and re-enables the bottom door every
	/// frame. buildBubble clears it to start mixing, and stop sets it again.
	/// </summary>
	public bool isWindStop = true;
	public float directionForce = 0.01f;
	/// <summary>
	/// The middle updraft is upForce times 0.01, so 12 becomes an upward force of 0.12.
	/// </summary>
	public float upForce = 1f;
	/// <summary>
	/// Set once stop has run, so buildBubble does not speed time up after a bubble has already come
	/// out.
	/// </summary>
	bool isShowingBall = false;

	public TweenPosition tweenP_Top;
	public TweenPosition tweenP_Front;

	//clone
	private int currentBubble = 0;
	public GameObject buildPosGrp;
	public GameObject buildPos;
	public GameObject prefabBubble;

	public GameObject exit_move_obj;
	public TweenAlpha arcade_machine_Glass;

	public UISprite ImgTitle;
	private int currentLevel;

	public GUIStageName guiStageName;
	/// <summary>
	/// Stage ids to spawn as bubbles, with repeats. buildBubble reads it through currentBubble, and
	/// lastStageOfThisDifficult reads index 0.
	/// </summary>
	private int[] stageList;

	public TweenScale tweenS_DialogLevelup;
	public TweenPosition tweenP_DialogLevelup;
	public TweenScale tweenS_Dialog;
	public TweenPosition tweenP_Dialog;
	public UILabel txt_stageNumber;

	public TweenScale tweenS_Stage;
	public UISprite ImgStage;

	private GameUtil gameUtil;
	// Use this for initialization
	void Start () {
		gameUtil = GameUtil.GetInstance ();
		gameUtil.ReadGameScores();

		if (gameUtil.arcadeRetryChance <= (0 * gameUtil.randomInt) ) {
			gameUtil.clearArcade();
		}

		// Once the stage counter reaches the length of gameList, clearArcade is called before the
		// tier is computed.
		if (gameUtil.currentArcadeStage >= gameUtil.gameList.Length) {
			gameUtil.clearArcade();
		}

		setCurrentLevel ();
		// Stages left in the tier: at stage 8, currentLevel is 1, giving (1+1)*6-8 = 4.
		// setStageList reads this count, so it must be set first.
		gameUtil.leftStageOfThisLevel = ((1+currentLevel) * 6) - gameUtil.currentArcadeStage;

		setStageList ();
		currentBubble = 0;
		setForceOfWind ();
		setTitle ();
		StartCoroutine (showDialog ());
	}
	
	// Update is called once per frame
	void Update () {
		setForceOfWind ();
		rotateBuildPos ();
	}



	//---------------------------------------------------------

	IEnumerator showDialog(){
		// Stage numbers are shown one-based, so internal stage 0 displays as 1.
		txt_stageNumber.text = (gameUtil.currentArcadeStage + 1).ToString ();

		// Numbers 7, 13 and 19 open a new tier and show the level-up dialog first. Numbers 6, 12,
		// 18 and 24 end a tier and skip the bubbles.
		switch(gameUtil.currentArcadeStage + 1){
			case 7:
			case 13:
			case 19:
				tweenS_DialogLevelup.enabled = true;
				tweenP_DialogLevelup.enabled = true;
				// Each pair of waits covers a tween's delay plus duration, so the next step starts
				// only after that tween finishes.
				yield return new WaitForSeconds (tweenS_DialogLevelup.delay);
				yield return new WaitForSeconds (tweenS_DialogLevelup.duration);

				yield return new WaitForSeconds (tweenP_DialogLevelup.delay);
				yield return new WaitForSeconds (tweenP_DialogLevelup.duration);

				tweenS_Dialog.enabled = true;
				tweenP_Dialog.enabled = true;
				yield return new WaitForSeconds (tweenP_Dialog.delay);
				yield return new WaitForSeconds (tweenP_Dialog.duration);

				// Returns the top panel to its tween's start position over 0.3 seconds, matching
				// the wait below.
				TweenParms parms = new TweenParms ()
					.Prop ("localPosition", tweenP_Top.from)
					.Ease (EaseType.EaseInOutQuad);
				HOTween.To (tweenP_Top.transform, 0.3f, parms);

				yield return new WaitForSeconds (0.3f);
				StartCoroutine (buildBubble ());
				break;
			
			case 6:
			case 12:
			case 18:
			case 24:
				tweenS_Dialog.enabled = true;
				tweenP_Dialog.enabled = true;
				yield return new WaitForSeconds (tweenP_Dialog.delay);
				yield return new WaitForSeconds (tweenP_Dialog.duration);

				StartCoroutine (lastStageOfThisDifficult ());
				break;

			default:
				tweenS_Dialog.enabled = true;
				tweenP_Dialog.enabled = true;
				yield return new WaitForSeconds (tweenP_Dialog.delay);
				yield return new WaitForSeconds (tweenP_Dialog.duration);

				TweenParms parms2 = new TweenParms ()
						.Prop ("localPosition", tweenP_Top.from)
						.Ease (EaseType.EaseInOutQuad);
				HOTween.To (tweenP_Top.transform, 0.3f, parms2);

				yield return new WaitForSeconds (0.3f);
				StartCoroutine (buildBubble ());
				break;
		}
	}

	/// <summary>
	/// With one stage left, stageList holds one id twelve times, so index 0 is that stage. It is
	/// set as the game without a draw.
	/// </summary>
	IEnumerator lastStageOfThisDifficult(){
		ImgStage.spriteName = gameUtil.levelIcons [gameUtil.gameList [stageList [0]]];
		tweenS_Stage.enabled = true;
		tweenS_Stage.gameObject.SetActive (true);

		setGame (stageList[0]);

		yield return new WaitForSeconds (tweenS_Stage.duration);
		yield return new WaitForSeconds (1f);
		gameUtil.GoToPage (this.gameObject, guiStageName.gameObject);
	}

	/// <summary>
	/// Each call spawns one bubble and, after 0.1 seconds, starts the next call, so bubbles appear
	/// 0.1 seconds apart. Each call still plays its collide sound 0.345 seconds after spawning. The
	/// call that finds currentBubble at the end of stageList runs the mixing sequence instead.
	/// </summary>
	IEnumerator buildBubble(){
		// Wind is held off while bubbles spawn, so they settle behind the closed bottom door.
		isWindStop = true;
		upForce = 3f;

		if (currentBubble < stageList.Length) {
			GameObject newbubbleObj = GameObject.Instantiate (prefabBubble);
			newbubbleObj.transform.parent = this.transform;
			newbubbleObj.transform.position = buildPos.transform.position;
			newbubbleObj.transform.localScale = prefabBubble.transform.localScale;

			GUIArcade_bubble bubble = newbubbleObj.GetComponent<GUIArcade_bubble> ();
			// The id is a stage id; the icon is looked up through gameList. The exit trigger hands
			// this id back to stop.
			bubble.id = stageList [currentBubble];

			bubble.ImgStage.spriteName = gameUtil.levelIcons [gameUtil.gameList [bubble.id]];

			yield return new WaitForSeconds (0.1f);
			// Advanced before the next call starts, so that call reads the next entry.
			currentBubble = currentBubble +1;
			StartCoroutine (buildBubble());

			yield return new WaitForSeconds (0.345f);
			AudioUtil.GetInstance ().PlaySoundEffect (audioBubbleCollise);

		} else {
			yield return new WaitForSeconds (1f);
			tweenP_Top.enabled = true;

			yield return new WaitForSeconds (1f);
			// An updraft of 0.12 runs for 3 seconds. Then it stops, sideways wind rises to 0.1 and
			// the bottom door opens.
			isWindStop = false;
			upForce = 12f;
			windMidBack.gameObject.SetActive (false);
			AudioUtil.GetInstance ().PlaySoundEffect (audioMachineStart);

			yield return new WaitForSeconds (3f);
			upForce = 0f;
			directionForce = 0.1f;

			botDoor.SetActive (false);
			arcade_machine_Glass.enabled = true;
			yield return new WaitForSeconds (0.5f);
			tweenP_Front.enabled = true;

			yield return new WaitForSeconds (2.5f);
			// If no bubble has reached the exit 2.5 seconds after the front tween starts, time
			// runs at 7x. The timeScale trigger sets it back to 1 when a bubble stays in its zone.
			if(isShowingBall == false){
				Time.timeScale = 7f;
			}

		}
	}

	void rotateBuildPos(){
		// Turns 400 degrees per second about the local up axis, scaled by frame time, so it also
		// speeds up with timeScale.
		buildPosGrp.transform.Rotate (Vector3.up * Time.deltaTime * 400 ,Space.Self);
	}

	/// <summary>
	/// Called by the exit trigger with the stage id of the first bubble out.
	/// </summary>
	public void stop(int id){
		exit_move_obj.SetActive (false);

		isWindStop = true;
		isShowingBall = true;
		// setGame runs in this frame, while the coroutine removes clones and changes page 3
		// seconds later.
		StartCoroutine (readyToDestoryClone());
		setGame (id);

	}

	void setGame(int id){
		// Maps the stage id through gameList to a game index, which is cast to Level.
		int gameIndex = gameUtil.gameList [id];
		gameUtil.gameLevel = (Level)gameIndex;
		// The arcade stage counter is stored here, while the drawn id goes to
		// currentSelectionStage.
		gameUtil.currentGameListIndex = gameUtil.currentArcadeStage;

		gameUtil.currentSelectionStage = id;
		gameUtil.isRetryGame = false;
	}

	IEnumerator readyToDestoryClone(){
		// A zero-second wait defers the destroy until the coroutine resumes on a later frame.
		yield return new WaitForSeconds (0);
		destroyClone ();

		yield return new WaitForSeconds (3f);
		gameUtil.GoToPage (this.gameObject, guiStageName.gameObject);
	}

	/// <summary>
	/// Called from Update every frame, so coroutine changes to the flags and force values take
	/// effect on the next frame.
	/// </summary>
	void setForceOfWind(){
		if (isWindStop == false) {

			// Front and back push opposite ways along x. Left and right push opposite ways along z
			// at double strength, so directionForce 0.1 gives 0.1 on x and 0.2 on z.
			windFront.force = new Vector3 (directionForce * -1, 0, 0);
			windBack.force = new Vector3 (directionForce * 1, 0, 0);

			windLeft.force = new Vector3 (0, 0, directionForce * 2);
			windRight.force = new Vector3 (0, 0, directionForce * -2);

			windMid.force = new Vector3 (0, upForce * 0.01f, 0);
		} else {
			windFront.force = new Vector3 (0, 0, 0);
			windBack.force = new Vector3 (0, 0, 0);
			windLeft.force = new Vector3 (0, 0, 0);
			windRight.force = new Vector3 (0, 0, 0);
			windMid.force = new Vector3 (0, 0, 0);

			// The bottom door stays closed whenever the wind is off, so the bubbles stay in while
			// they are built; buildBubble opens it once they have been mixed.
			botDoor.SetActive (true);
		}
	}

	private void setCurrentLevel(){
		// Stages 0-5 map to tier 0, 6-11 to tier 1, 12-17 to tier 2 and 18-23 to tier 3. At 24 or
		// above, currentLevel keeps its value.
		if (gameUtil.currentArcadeStage < 6) {
			currentLevel = 0;
		} else if (gameUtil.currentArcadeStage < 12) {
			currentLevel = 1;
		} else if (gameUtil.currentArcadeStage < 18) {
			currentLevel = 2;
		} else if (gameUtil.currentArcadeStage < 24) {
			currentLevel = 3;
		}
	}


	private void setStageList(){
		// Each tier covers six consecutive stage ids starting at currentLevel*6.
		int stageStartFrom = currentLevel * 6;
		List<int> stageIdList = new List<int>();

		for (int i = 0+stageStartFrom; i < 6+stageStartFrom; i++) {
			if(gameUtil.isClearedStage [i]){
				//do nothing
			}else{
				stageIdList.Add(i);
			}
		}
		
		// Repeats each remaining id so there are twelve bubbles, or ten when five stages are left.
		// stageIdList is read by index, so it must hold at least leftStageOfThisLevel ids, or six
		// in the default case.
		switch(gameUtil.leftStageOfThisLevel){
			case 6:
				stageList = new int[] {stageIdList[0], stageIdList[1], stageIdList[2], stageIdList[3], stageIdList[4], stageIdList[5],
									   stageIdList[0], stageIdList[1], stageIdList[2], stageIdList[3], stageIdList[4], stageIdList[5]};
			break;

			case 5:
				stageList = new int[] {stageIdList[0], stageIdList[1], stageIdList[2], stageIdList[3], stageIdList[4], 
										stageIdList[0], stageIdList[1], stageIdList[2], stageIdList[3], stageIdList[4]};
				break;
			
			case 4:
				stageList = new int[] {stageIdList[0], stageIdList[1], stageIdList[2], stageIdList[3], 
										stageIdList[0], stageIdList[1], stageIdList[2], stageIdList[3],
										stageIdList[0], stageIdList[1], stageIdList[2], stageIdList[3]};
				break;
			
			case 3:
				stageList = new int[] {stageIdList[0], stageIdList[1], stageIdList[2], 
										stageIdList[0], stageIdList[1], stageIdList[2], 
										stageIdList[0], stageIdList[1], stageIdList[2],
										stageIdList[0], stageIdList[1], stageIdList[2]};
				break;
			
			case 2:
				stageList = new int[] {stageIdList[0], stageIdList[1], 
										stageIdList[0], stageIdList[1], 
										stageIdList[0], stageIdList[1], 
										stageIdList[0], stageIdList[1], 
										stageIdList[0], stageIdList[1], 
										stageIdList[0], stageIdList[1]};
				break;
			
			case 1:
				stageList = new int[] {stageIdList[0], 
										stageIdList[0], 
										stageIdList[0], 
										stageIdList[0], 
										stageIdList[0], 
										stageIdList[0], 
										stageIdList[0],
										stageIdList[0],
										stageIdList[0],
										stageIdList[0],
										stageIdList[0],
										stageIdList[0]};
				break;

			default:
				stageList = new int[] {stageIdList[0], stageIdList[1], stageIdList[2], stageIdList[3], stageIdList[4], stageIdList[5],
									   stageIdList[0], stageIdList[1], stageIdList[2], stageIdList[3], stageIdList[4], stageIdList[5]};
				break;
		}
		// Shuffled in place, so the spawn order differs each time.
		ShuffleArray (stageList);

	}


	private void setTitle(){
		string level_easy;
		string level_normal;
		string level_hard;
		string level_insane;

		Localization localization = Localization.instance;
		string language = localization.currentLanguage;

		// ZH-CN and ZH-HK add a language suffix to the sprite names; any other language uses the
		// bare names.
		switch (language) {
			case "ZH-CN":
				level_easy = "stage_selection_title_easy_ZH-CN";
				level_normal = "stage_selection_title_normal_ZH-CN";
				level_hard = "stage_selection_title_hard_ZH-CN";
				level_insane = "stage_selection_title_insane_ZH-CN";
				break;

			case "ZH-HK":
				level_easy = "stage_selection_title_easy_ZH-HK";
				level_normal = "stage_selection_title_normal_ZH-HK";
				level_hard = "stage_selection_title_hard_ZH-HK";
				level_insane = "stage_selection_title_insane_ZH-HK";
				break;

			default:
				level_easy = "stage_selection_title_easy";
				level_normal = "stage_selection_title_normal";
				level_hard = "stage_selection_title_hard";
				level_insane = "stage_selection_title_insane";
				break;
		}

		switch (currentLevel) {
			case 0:
				ImgTitle.spriteName = level_easy;
				break;
			
			case 1:
				ImgTitle.spriteName = level_normal;
				break;

			case 2:
				ImgTitle.spriteName = level_hard;
				break;

			case 3:
				ImgTitle.spriteName = level_insane;
				break;

			default:
				ImgTitle.spriteName = level_easy;
				break;
		}
	}

	/// <summary>
	/// Each index i swaps with a random index from i to the end. The int form of Random.Range
	/// excludes its maximum, so randomIndex stays inside the array.
	/// </summary>
	void ShuffleArray(int [] array) {
		for(int i = 0; i < array.Length; i++) {
			int temp = array[i];
			int randomIndex = Random.Range(i, array.Length);
			array[i] = array[randomIndex];
			array[randomIndex] = temp;
		}
	}

	private void destroyClone(){
		// Finds everything tagged "clone". The exit trigger untags the chosen bubble before
		// calling stop, so that bubble survives.
		GameObject[] stage_bubbles = GameObject.FindGameObjectsWithTag ("clone");
	
		foreach (Object obj in stage_bubbles) {
			Destroy (obj);
		}
	}
}
