/*
 * Fills the stage briefing screen for the current level. It moves a pointer to the player's best
 * grade, replays the plate and start-button tweens, and shows the description with per-grade
 * thresholds formatted to the level's decimal places. In arcade mode it shows a single target
 * score instead of the grade plate. It reads GameUtil for the level and progress and GameDataUtil
 * for level data. The play button then either loads the game or routes first-time players through
 * the tutorial dialog.
 */
using UnityEngine;

public class GUIStageDescription : MonoBehaviour {
	// helpers
	public DialogTutorial dialogTutorial;
	public GUIStageSelection guiStageSelection;
	
	// dynamic object
	public TweenPosition tweenP_btnStart;
	
	public GameObject scorePlate;
	public UISprite imgIcon;
	public UILabel lblStageNum;
	public UILabel lblDescrption;
	public GameObject[] ImgScore;
	public GameObject ImgPointer;
	public UILabel[] lblScore;
	
	public GameObject arcadeTarget;
	public UILabel txt_targetPts;
	
	// private data
	private GameDataUtil gameDataUtil;
	private GameData data;
	private GameUtil gameUtil;
	
	void OnEnable () {
		Localization loc = Localization.instance;
		gameUtil = GameUtil.GetInstance();
		
		lblStageNum.text = loc.Get("GUIStageDescription_lbl_stage") + " " + (gameUtil.currentGameListIndex + 1);
		Vector3 SetPointToPosition;
		
		// Grade 0 (no grade yet) points at ImgScore[6], and grades 1–6 point at ImgScore[0]–[5].
		// Any other value sends the pointer to x = 0.
		switch(gameUtil.GetGameUtilScoreAllGrade((int)gameUtil.gameLevel)) {   
			case 0:
				SetPointToPosition = ImgScore[6].transform.localPosition; 
				break;
			case 1:
				SetPointToPosition = ImgScore[0].transform.localPosition; 
				break;
			case 2:
				SetPointToPosition = ImgScore[1].transform.localPosition; 
				break;
			case 3:
				SetPointToPosition = ImgScore[2].transform.localPosition; 
				break;
			case 4:
				SetPointToPosition = ImgScore[3].transform.localPosition; 
				break;
			case 5:
				SetPointToPosition = ImgScore[4].transform.localPosition; 
				break;
			case 6:
				SetPointToPosition = ImgScore[5].transform.localPosition; 
				break;
			
			default:
				SetPointToPosition = Vector3.zero;
				break;
		}
		// Only the x comes from the chosen marker. The y is pinned to the row the pointer slides
		// along.
		SetPointToPosition.y = (-333.6f);
		TweenPosition tween = TweenPosition.Begin(ImgPointer,0.5f, SetPointToPosition);
		tween.method = UITweener.Method.Linear;
		
		TweenPosition t = scorePlate.GetComponent<TweenPosition>();
		t.Reset();
		t.enabled = true;
		
		imgIcon.spriteName = gameUtil.GetLevelIconName();
			
		// animate
		tweenP_btnStart.Reset();
		tweenP_btnStart.enabled = true;
		
		
		// get data for level and stage
		gameDataUtil = GameDataUtil.GetInstance();
		
		// get data obj for current level
		data = gameDataUtil.gameDataList[(int)gameUtil.gameLevel];
		
		// gameScorePoint is set before the null check, so data must be non-null here.
		gameUtil.gameScorePoint = data.scorePoint;

		if (data != null) {
			lblDescrption.text = data.description;
			
			for (int i = 0; i < lblScore.Length; i++) {
				// scorePoint is the number of decimals shown. For example, scorePoint 1 with a
				// threshold of 12.345 renders "12.3" followed by scoreUnit. Values outside 0–2
				// fall back to whole numbers.
				switch (data.scorePoint) {
				case 0:
					lblScore[i].text = string.Format("{0:F0}", data.scoreForGrade[i]);
					break;
				case 1:
					lblScore[i].text = string.Format("{0:F1}", data.scoreForGrade[i]);
					break;
				case 2:
					lblScore[i].text = string.Format("{0:F2}", data.scoreForGrade[i]);
					break;
				default:
					lblScore[i].text = string.Format("{0:F0}", data.scoreForGrade[i]);
					break;
				}
				lblScore[i].text += data.scoreUnit;
			}
		}
		
		if (gameUtil.isArcadeMode) {
			scorePlate.SetActive(false);
			arcadeTarget.SetActive(true);
			
			// Set the target score point
			switch (data.scorePoint) {
			case 0:
				// The target is counted from the end of scoreForArcadeMode. With 5 targets,
				// leftStageOfThisLevel 5 picks index 0 and 1 picks index 4, so the value must lie
				// between 1 and the array length.
				txt_targetPts.text = string.Format("{0:F0}", data.scoreForArcadeMode[(data.scoreForArcadeMode.Length-gameUtil.leftStageOfThisLevel)]) + data.scoreUnit;
				break;
			case 1:
				txt_targetPts.text = string.Format("{0:F1}", data.scoreForArcadeMode[(data.scoreForArcadeMode.Length-gameUtil.leftStageOfThisLevel)]) + data.scoreUnit;
				break;
			case 2:
				txt_targetPts.text = string.Format("{0:F2}", data.scoreForArcadeMode[(data.scoreForArcadeMode.Length-gameUtil.leftStageOfThisLevel)]) + data.scoreUnit;
				break;
			default:
				txt_targetPts.text = string.Format("{0:F0}", data.scoreForArcadeMode[(data.scoreForArcadeMode.Length-gameUtil.leftStageOfThisLevel)]) + data.scoreUnit;
				break;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Backspace)) {
			BtnHomeClicked();
		}
	}
	
	void BtnPlayClicked () {
		AudioUtil.GetInstance().PlayButtonClickedSound();
		
		if (gameUtil.isDevVersion) {
			gameUtil.LoadGame();
			return;
		}
		
		// Outside arcade mode, any tutorial type other than None shows the tutorial dialog only
		// while the level's grade is still 0. Once a grade exists, the game loads directly.
		if (!gameUtil.isArcadeMode) {
			switch (data.turType) {
			case TutorialType.None:
				gameUtil.LoadGame();
				break;
			case TutorialType.Mutil:
			default:
				if (gameUtil.GetGameUtilScoreAllGrade((int)gameUtil.gameLevel) == 0) {
					gameUtil.GoToPage(gameObject, dialogTutorial.gameObject);
				}
				else gameUtil.LoadGame();
				break;
			}
		}else{
			gameUtil.LoadGame();
		}
	}
	
	void BtnHomeClicked () {
		AudioUtil.GetInstance().PlayButtonClickedSound();
		
		// The flag is set before switching pages, so the stage selection screen comes back showing
		// its production list.
		guiStageSelection.IsProductionList = true;
		gameUtil.GoToPage(gameObject, guiStageSelection.gameObject);
	}
}
