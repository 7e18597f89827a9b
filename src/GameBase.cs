/*
 * Base behaviour for a timed mini-game scene. Start pulls the shared dialog, timer and audio
 * references from the two controllers, starts the background music and analytics, and shifts the
 * layout for the iPad ratio. A round runs RestartGame, then PlayReadyAnim, then StartGame, and the
 * empty virtual hooks StartGame, CalculateWaveScore, NewWaveAfterShowingScore, CleanGame and
 * SetScore carry the game-specific work. Between waves NewWave slides the timer aside and flashes
 * a wave rating. EndGame stops coroutines, grades the score through CalculateScore and then loads
 * the result page, while Time.timeScale holds the pause state that LateUpdate and the pause and
 * resume buttons share.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Collections;
using System.Collections.Generic;

public class GameBase : MonoBehaviour {

	/******* Start Editor Variables *******/
	public GameCommonController gameCommonController;
	public GameDialogsController gameDialogsController;
	public UILabel lblInstantRetry;
	private AudioClip audioReady;
	private AudioClip audioGo;
	private AudioClip audioScoreOkay;
	private AudioClip audioScoreGreat;
	private AudioClip audioScoreAwesome;
	private GameObject imgReady;
	private GameObject imgGo;
	private GameObject imgTimesUp;
	private GameObject scoreObj;
	private UISprite imgScore;
	private UISprite imgCircle;

    protected GameObject timer;
    protected GameObject imgTimerBar;
    /******* End Editor Variables *******/

    protected int currentWave = -1;
    /// <summary>
    /// Added to the timer's x on iPad-ratio screens, both in Start and in every NewWave slide.
    /// </summary>
    private float ipadTimmerPosX = -48f ;

	private AudioSource bgAudio;

	protected UILabel lblTimer1;
	protected UILabel lblTimer2;
	protected DialogOut dialogOut;
	protected DialogPause dialogPause;
	private GUIResultCalculating guiResultCalculating;
    private GameObject guiLoading;
	protected AudioUtil audioUtil;
	protected GameUtil gameUtil;
	protected bool isPlaying;
	protected GameData data;

	/// <summary>
	/// An override needs to call this base first, since it fills gameUtil, data and the dialog and
	/// timer references that every other method reads.
	/// </summary>
	protected virtual void Start() {
		gameUtil = GameUtil.GetInstance ();
		gameUtil.currentGame = this;
		// CalculateScore reads this flag to decide whether a non-arcade result is saved.
		gameUtil.isCheated = false;  // make initial cheated value be false

		audioUtil = AudioUtil.GetInstance ();

		data = gameUtil.GetCurrentGameData ();

		// prepare dialogs var in this script
		imgReady = gameDialogsController.imgReady;
		imgGo = gameDialogsController.imgGo;
		imgTimesUp = gameDialogsController.imgTimesUp;
		scoreObj = gameDialogsController.scoreObj;
		imgScore = gameDialogsController.imgScore;
		imgCircle = gameDialogsController.imgCircle;

        timer = gameCommonController.timer;
        imgTimerBar = gameCommonController.imgTimerBar;
		//  prepare components
		lblTimer1 = gameCommonController.lblTimer1;
		lblTimer2 = gameCommonController.lblTimer2;

        gameCommonController.SetGame(this);

        gameDialogsController.SetGame(this);

		dialogOut = gameDialogsController.dialogOut;
		dialogOut.SetGame(this);

		dialogPause = gameDialogsController.dialogPause;
		dialogPause.SetGame(this);

		guiResultCalculating = gameDialogsController.guiResultCalculating;
        guiLoading = gameDialogsController.guiLoading;

		// load bg music
		audioReady = gameDialogsController.audioReady;
		audioGo = gameDialogsController.audioGo;
		audioScoreOkay = gameDialogsController.audioScoreOkay;
		audioScoreGreat = gameDialogsController.audioScoreGreat;
		audioScoreAwesome = gameDialogsController.audioScoreAwesome;

		// Music plays only when a GameObject named Audio exists; without it bgAudio stays null and
		// PlayBGAudio does nothing.
		if (GameObject.Find("Audio") != null)
		{
			bgAudio = GameObject.Find("Audio").GetComponent<AudioSource>();
            // Volume is a tenth of the user's music setting, so musicVolume 0.5 gives 0.05.
            bgAudio.volume = 0.1f * audioUtil.musicVolume;
			if (bgAudio.enabled == false) {
				bgAudio.enabled = true;		
			}

			if (audioUtil.isMusicOn && !bgAudio.isPlaying) {
				bgAudio.Play ();
			}
		}

		// google analytics
		gameUtil.TrackEvent ("Play Game", new Dictionary<string, object> (){
			{ "name", gameUtil.gameLevel.ToString() }
		});
		
		AdsUtil.GetInstance ().isAdsPage = true;



		// move timer, pause and replay buttons for iPad screen ratio
		if(gameUtil.IsIPadScreenRatio){
			timer.transform.localPosition = new Vector3(ipadTimmerPosX,timer.transform.localPosition.y, timer.transform.localPosition.z);
			Transform btnPauseTransform = gameCommonController.btnPause.transform;
			btnPauseTransform.localPosition =new Vector3(415,btnPauseTransform.localPosition.y, btnPauseTransform.localPosition.z);
			Transform btnReplayTransform = gameCommonController.btnReplay.transform;
			btnReplayTransform.localPosition =new Vector3(415,btnReplayTransform.localPosition.y, btnReplayTransform.localPosition.z);
		}
		
		if (gameUtil.isArcadeMode) {
			gameCommonController.btnReplay.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The first block pauses a running game and returns, so the same key release cannot also reach
	/// the resume block below in this frame.
	/// </summary>
	void LateUpdate(){
		//pause when press BACKSPACE and ESC on NEXUS
		//resume when press BACKSPACE and ESC on NEXUS on pause page
		if (Input.GetKeyUp (KeyCode.Escape) || Input.GetKeyUp (KeyCode.Backspace))
		{
			if(isPlaying && Time.timeScale > 0 ){
				BtnPauseClicked();
				return;
			}
		}
		if (Input.GetKeyUp (KeyCode.Escape) || Input.GetKeyUp (KeyCode.Backspace)){
			// Resumes only while frozen and while the pause dialog's first button is showing, so
			// the key does nothing in other dialog states.
			if(isPlaying && Time.timeScale == 0 && dialogPause.Btn[0].activeSelf ==  true ){
				BtnResumeClicked();
			}
		}
	}
	void DisplayAds(){
		// display ads
		AdsUtil.GetInstance ().DisplayBannerAds();
	}

	/// <summary>
	/// Timeline: after 0.25 s the Ready sound plays and Ready slides to x 0 over 0.4 s. At 1.25 s
	/// Ready hides and Go appears, the Go sound plays at 1.45 s, and Go slides to x -800 from 1.75
	/// s. At 2.15 s both images are reset and StartGame runs.
	/// </summary>
	IEnumerator PlayReadyAnim() {
		yield return new WaitForSeconds(0.25f);

		audioUtil.PlaySoundEffect (audioReady);
		
		TweenParms parms = new TweenParms()
			.Prop("localPosition", new Vector3(0, imgReady.transform.localPosition.y, imgReady.transform.localPosition.z))
				.Ease(EaseType.EaseOutBack);
		HOTween.To(imgReady.transform, 0.4f, parms);
		
		// Go is centred now but stays hidden until Ready is swapped out.
		imgGo.transform.localPosition = new Vector3(0, imgGo.transform.localPosition.y, imgGo.transform.localPosition.z);
		yield return new WaitForSeconds(1.0f);
		imgReady.SetActive(false);
		imgGo.SetActive(true);

		parms = new TweenParms()
			.Prop("localPosition", new Vector3(-800, imgGo.transform.localPosition.y, imgGo.transform.localPosition.z))
				.Ease(EaseType.EaseOutBack).Delay(0.5f);
		HOTween.To(imgGo.transform, 0.4f, parms);
		
		yield return new WaitForSeconds(0.2f);
		
		audioUtil.PlaySoundEffect (audioGo);
		
		yield return new WaitForSeconds(0.7f);
		imgGo.SetActive(false);
		// Both images go back to x 800 off-screen so the next call can slide them in again; Ready
		// is reactivated there, out of view.
		imgGo.transform.localPosition = new Vector3(800, imgGo.transform.localPosition.y, imgGo.transform.localPosition.z);
		imgReady.transform.localPosition = new Vector3(800, imgReady.transform.localPosition.y, imgReady.transform.localPosition.z);
		imgReady.SetActive(true);
		
		StartGame ();
	}

	/// <summary>
	/// Restarts the music only if Start found the Audio object and music is enabled.
	/// </summary>
	protected virtual void PlayBGAudio() {
		if (bgAudio != null && audioUtil.isMusicOn) {
			bgAudio.Play();
		}
	}

    public GameObject GetLoadingPage()
    {
        return guiLoading;
    }

	/// <summary>
	/// Runs once the Ready and Go animation ends; the base does nothing.
	/// </summary>
	protected virtual void StartGame() {
	}

	/// <summary>
	/// Shows whole seconds and hundredths, e.g. 3.457 gives "3.45"; a time below zero shows "0.00".
	/// </summary>
	protected void RefreshTimer(UILabel lblTimer, float timeToPlay) {
		if (timeToPlay < 0) timeToPlay = 0;
		int minutes = Mathf.FloorToInt (timeToPlay);
		// Naming aside, minutes holds whole seconds and seconds holds the hundredths, both floored
		// so the label never rounds up; D2 pads 5 hundredths to "05".
		int seconds = Mathf.FloorToInt (timeToPlay * 100 - minutes * 100);
		if (minutes < 0) minutes = 0;
		lblTimer.text = minutes + "." + string.Format ("{0:D2}", seconds);
	}

	/// <summary>
	/// Shows the rating for the finished wave without cleaning up or starting another wave.
	/// </summary>
	protected virtual void ShowWaveScore() {
		StartCoroutine(NewWave(false, true));
	}

	/// <summary>
	/// With isStart it skips one frame and goes straight to the next wave. Otherwise the timer
	/// slides aside, the rating shows, and unless showScoreOnly is set CleanGame and
	/// NewWaveAfterShowingScore follow.
	/// </summary>
	protected virtual IEnumerator NewWave(bool isStart, bool showScoreOnly = false) {
		if (isStart) {
			yield return null;
		} else {
			// The delay shrinks by 0.05 s per wave down to 0.1 s: wave 0 or less waits 0.2 s, wave
			// 1 waits 0.15 s, and wave 2 and later wait 0.1 s.
			float waitTime = 0.2f;
			if (currentWave > 0) {
				waitTime -= 0.05f * currentWave;
			}
			if (waitTime < 0.1f) {
				waitTime = 0.1f;
			}
			yield return new WaitForSeconds(waitTime);
            // The timer slides to x -60, plus the iPad offset, while the rating shows, and back to
            // x 0 afterward.
            Vector3 targetPos = new Vector3(-60f, timer.transform.localPosition.y, timer.transform.localPosition.z);
            if (gameUtil.IsIPadScreenRatio)
            {
                targetPos.x += ipadTimmerPosX;
            }
            TweenPosition tween = TweenPosition.Begin(timer, 0.2f, targetPos);
			tween.method = UITweener.Method.EaseOut;
			// With ignoreTimeScale false the slide freezes while the game is paused at timeScale
			// 0.
			tween.ignoreTimeScale = false;
			
			// A result of 1 shows awesome and 2 shows great; anything else, including the base's
			// 0, shows okay.
			int score = CalculateWaveScore();
			
			scoreObj.gameObject.SetActive(true);
			string spriteName = "txt_okay";
			string circleSpriteName = "circle_okay";
			if (score == 1) {
				spriteName="txt_awesome";
				circleSpriteName = "circle_awesome";
				audioUtil.PlaySoundEffect(audioScoreAwesome);
			} else if (score == 2) {
				spriteName="txt_great";
				circleSpriteName = "circle_great";
				audioUtil.PlaySoundEffect(audioScoreGreat);
			} else {
				audioUtil.PlaySoundEffect(audioScoreOkay);
			}
			imgScore.spriteName = spriteName;
			imgCircle.spriteName = circleSpriteName;
			
			// Display time drops 0.15 s per wave to a floor of 0.2 s, so wave 1 shows for 0.35 s
			// and wave 2 and later for 0.2 s.
			float timeToHideScore = 0.5f;
			if (currentWave > 0) {
				timeToHideScore -= 0.15f * currentWave;
			}
			if (timeToHideScore < 0.2f) {
				timeToHideScore = 0.2f;
			}
			
			// The rating pops from 80% to 120% of its starting scale in 0.15 s, then settles back
			// to 100% over the next 0.15 s.
			Vector3 oriScale = imgScore.gameObject.transform.localScale;
			imgScore.gameObject.transform.localScale = new Vector3(oriScale.x * 0.8f, oriScale.y * 0.8f, 1f);
			TweenParms parms = new TweenParms()
				.Prop("localScale", new Vector3(oriScale.x * 1.2f, oriScale.y * 1.2f, 1f))
					.Ease(EaseType.EaseOutBack);
			HOTween.To(imgScore.gameObject.transform, 0.15f, parms);
			parms = new TweenParms()
				.Prop("localScale", new Vector3(oriScale.x, oriScale.y, 1f))
					.Ease(EaseType.EaseOutBack).Delay(0.15f);
			HOTween.To(imgScore.gameObject.transform, 0.15f, parms);
			
			yield return new WaitForSeconds(timeToHideScore);
			scoreObj.gameObject.SetActive(false);
			
			targetPos = new Vector3(0f, timer.transform.localPosition.y, timer.transform.localPosition.z);
            if (gameUtil.IsIPadScreenRatio)
            {
                targetPos.x += ipadTimmerPosX;
            }
			tween = TweenPosition.Begin(timer, 0.2f, targetPos);
			tween.method = UITweener.Method.EaseOut;
			tween.ignoreTimeScale = false;
			
			// CleanGame runs after the timer starts moving back and before the next wave begins.
			if (!showScoreOnly) {
				CleanGame();
			}
		}

		if (!showScoreOnly) {
			NewWaveAfterShowingScore ();
		}
	}

	protected virtual int CalculateWaveScore() {
		return 0;
	}
	
    protected virtual void NewWaveAfterShowingScore()
    {

	}

	public virtual void CleanGame() {
		
	}

	/// <summary>
	/// StopAllCoroutines halts any ready animation or wave coroutine still running, and
	/// ShowWaveScore is started after it, so it survives. A times-up end slides the Times Up image
	/// to x 0 and waits 1 s; otherwise the last wave's rating shows and the wait is 1.5 s.
	/// </summary>
	protected virtual void EndGame(bool isTimesUp = true) {
		StopAllCoroutines();
		
		float timeToWait = 1f;
		
		if (isTimesUp) {
			imgTimesUp.SetActive(true);
			TweenParms parms = new TweenParms()
				.Prop("localPosition", new Vector3(0, imgTimesUp.transform.localPosition.y, imgTimesUp.transform.localPosition.z))
					.Ease(EaseType.EaseOutBack);
			HOTween.To(imgTimesUp.transform, 0.3f, parms);
		} else {
			ShowWaveScore();
			timeToWait = 1.5f;
		}
		
		// Grading happens at once; only the page change waits.
		CalculateScore ();
		
		StartCoroutine(GoToResultPage (timeToWait));
	}

	/// <summary>
	/// Grades gameUtil.gameScore against data.scoreForGrade, which needs at least six thresholds
	/// read in order from F toward S.
	/// </summary>
	protected virtual void CalculateScore() {
		SetScore ();
		
		float[] scoreForGradeArray = data.scoreForGrade;
		float[] scoreForArcadeModeArray = data.scoreForArcadeMode;
		float scoreValue = gameUtil.gameScore;
		gameUtil.gameScoreUnit = data.scoreUnit;
		if (data.biggerScoreIsHigher) {
			// With thresholds 10, 20, 30, 40, 50 and 60, a score of 35 passes the first three
			// tests and gets C, and 60 or more gets S.
			if(scoreValue < scoreForGradeArray[0]) {
				gameUtil.grade = Grade.F;
			} else if(scoreValue < scoreForGradeArray[1]) {
				gameUtil.grade = Grade.E;
			} else if(scoreValue < scoreForGradeArray[2]) {
				gameUtil.grade = Grade.D;
			} else if(scoreValue < scoreForGradeArray[3]) {
				gameUtil.grade = Grade.C;
			} else if(scoreValue < scoreForGradeArray[4]) {
				gameUtil.grade = Grade.B;
			} else if(scoreValue < scoreForGradeArray[5]) {
				gameUtil.grade = Grade.A;
			} else {
				gameUtil.grade = Grade.S;
			}
		} else {
			// When a lower score is better, a score above threshold 0 is F and one at or below
			// threshold 5 is S.
			if(scoreValue > scoreForGradeArray[0]) {
				gameUtil.grade = Grade.F;
			} else if(scoreValue > scoreForGradeArray[1]) {
				gameUtil.grade = Grade.E;
			} else if(scoreValue > scoreForGradeArray[2]) {
				gameUtil.grade = Grade.D;
			} else if(scoreValue > scoreForGradeArray[3]) {
				gameUtil.grade = Grade.C;
			} else if(scoreValue > scoreForGradeArray[4]) {
				gameUtil.grade = Grade.B;
			} else if(scoreValue > scoreForGradeArray[5]) {
				gameUtil.grade = Grade.A;
			} else {
				gameUtil.grade = Grade.S;
			}
		}
		
		
		if (gameUtil.isArcadeMode) {
			if (data.biggerScoreIsHigher) {
				// The index counts stages from the front. With five arcade thresholds,
				// leftStageOfThisLevel 5 reads entry 0 and 1 reads entry 4, so the value must lie
				// between 1 and the array length. Missing the threshold costs a life, while
				// meeting it exactly counts as a pass.
				if(scoreValue < scoreForArcadeModeArray[data.scoreForArcadeMode.Length - gameUtil.leftStageOfThisLevel]) {
					gameUtil.isPassStage = false;
					gameUtil.arcadeDecreaseLife();
				} else {
					gameUtil.isPassStage = true;
					gameUtil.updateBestStage();
				}
			} else {
				if(scoreValue > scoreForArcadeModeArray[data.scoreForArcadeMode.Length - gameUtil.leftStageOfThisLevel]) {
					gameUtil.isPassStage = false;
					gameUtil.arcadeDecreaseLife();
				} else {
					gameUtil.isPassStage = true;
					gameUtil.updateBestStage();
				}
			}
		}

		// Outside arcade mode a cheated run is not saved; the player only sees a localized notice
		// whose callback does nothing.
		if (!gameUtil.isArcadeMode) {
			if (!gameUtil.isCheated) {
				gameUtil.setScoreGradeAndPoint (data.biggerScoreIsHigher);
			}
			else {
				Localization localization = Localization.instance;
				string[] buttonNames = {localization.Get("ok")};
				NativeDialogs.Instance.ShowMessageBox(localization.Get("cheat_msg_title"), localization.Get("cheat_msg"), buttonNames, true, (button) => {});
			}
		} else {
			gameUtil.setArcadeScoreGrade();
		}
		
	}

	protected virtual void SetScore() {
		
	}

	/// <summary>
	/// Waits on scaled time, so pausing during the wait delays the result page.
	/// </summary>
	IEnumerator GoToResultPage(float timeToWait) {
		yield return new WaitForSeconds(timeToWait);
		gameUtil.GoToResultPage(guiResultCalculating.gameObject);
	}

	public virtual void FailGame() {
        gameUtil.totalFailTimes++;
	}

	/// <summary>
	/// Shows banner ads and then runs the Ready and Go sequence, which ends in StartGame.
	/// </summary>
	public virtual void RestartGame() {
		DisplayAds ();
		StartCoroutine(PlayReadyAnim ());
	}

	/// <summary>
	/// Splits elapsed time into two floored two-digit labels, so 12.345 gives "12" and "34"; 100 s
	/// or more widens the first label.
	/// </summary>
	protected void UpdateTimer(UILabel lblTimer1, UILabel lblTimer2, float waveTimeSpent) {
		int ms , ss, mts ;
		ms = Mathf.FloorToInt( waveTimeSpent*100 ) ;
		ss = Mathf.FloorToInt( ms/100f );
		mts = ms-ss*100;
		lblTimer1.text = string.Format ("{0:D2}", ss);
		lblTimer2.text = string.Format ("{0:D2}", mts);
	}
	/// <summary>
	/// Three-digit seconds and one tenths digit: 12.345 gives ms 1234, ss 12 and mts 123 - 120 = 3,
	/// shown as "012" and "3".
	/// </summary>
	protected void UpdateTimerForBalance(UILabel lblTimer1, UILabel lblTimer2, float waveTimeSpent) {
		int ms , ss, mts ;
		ms = Mathf.FloorToInt( waveTimeSpent*100 ) ;
		ss = Mathf.FloorToInt( ms/100f );
		mts = Mathf.FloorToInt( ms/10f ) - ss*10;
		lblTimer1.text = string.Format ("{0:D3}", ss);
		lblTimer2.text = string.Format ("{0:D1}", mts);
	}
	
	/// <summary>
	/// Writes only the first label, as whole milliseconds padded to four digits, so 1.2345 gives
	/// "1234".
	/// </summary>
	protected void UpdateTimer2(UILabel lblTimer1, UILabel lblTimer2, float waveTimeSpent) {
		int ms ;
		ms = Mathf.FloorToInt( waveTimeSpent*1000 ) ;
		lblTimer1.text = string.Format ("{0:D4}", ms);
	}

	/// <summary>
	/// Puts seconds with a trailing dot in the first label and one tenths digit in the second, so
	/// 12.345 gives "12." and "3".
	/// </summary>
	protected void UpdateTimer3(UILabel lblTimer1, UILabel lblTimer2, float waveTimeSpent) {
		int ms , ss, mts ;
		ms = Mathf.FloorToInt( waveTimeSpent*100 ) ;
		ss = Mathf.FloorToInt( ms/100f );
		mts = (int) ((ms-ss*100) *0.1);
		lblTimer1.text = string.Format ("{0:D2}", ss) + ".";
		lblTimer2.text = string.Format ("{0:D1}", mts);
	}

	/// <summary>
	/// Pausing freezes Time.timeScale, which stops WaitForSeconds coroutines and scaled tweens; the
	/// call is ignored when no round is playing.
	/// </summary>
	public virtual void BtnPauseClicked() {
		if (isPlaying) {
			dialogPause.gameObject.SetActive(true);
            Time.timeScale = 0f;
		}
	}


	/// <summary>
	/// Resumes unconditionally, even if nothing was paused.
	/// </summary>
	public virtual void BtnResumeClicked() {
		Time.timeScale = 1f;
		gameDialogsController.dialogPause.gameObject.SetActive(false);
	}

	public virtual void BtnReplayClicked() {
		// While arcade is not open, each replay costs one instant retry; while it is open, replays
		// are free.
		if (!gameUtil.isArcadeOpen) {            
			// The retry counter is kept multiplied by gameUtil.randomInt, so the test and the
			// decrement use the same factor and the saved "tir" value is divided back to a plain
			// count.
			if (gameUtil.timesForInstantReplay > 0*gameUtil.randomInt) {				
				gameUtil.timesForInstantReplay -=1*gameUtil.randomInt;

				PrefsUtil.SaveValue("tir",gameUtil.timesForInstantReplay/gameUtil.randomInt,true);
				dialogOut.gameObject.SetActive(false);

				resetReplayBtnMove();

				// g.a track Retry
				gameUtil.TrackEvent ("In Game - RePlay", new Dictionary<string, object> (){
					{ "game", gameUtil.gameLevel.ToString() }
				});

				RestartGame ();

			} else {
				// Out of retries: a running game is frozen behind the pause dialog, then the
				// player is asked, and only the second button leaves for the shop and hides the
				// banner.
				if(isPlaying){				
					dialogPause.gameObject.SetActive(true);
					Time.timeScale = 0f;
				}

				Localization localization = Localization.instance;
				string[] buttonNames = {localization.Get("no"),localization.Get("ok")};
				NativeDialogs.Instance.ShowMessageBox(localization.Get("no_retry_msg_title"), localization.Get("no_retry_msg"), buttonNames, true, (button) => {
					if(button == buttonNames[1]) {
						gameUtil.GoToShopPage(gameObject, guiLoading);
						AdsUtil.GetInstance().HideBannerAds();
					}
				});
				
			}
		}
		else {
			dialogOut.gameObject.SetActive(false);

			resetReplayBtnMove();

			// g.a track Retry
			gameUtil.TrackEvent ("In Game - RePlay", new Dictionary<string, object> (){
				{ "game", gameUtil.gameLevel.ToString() }
			});

			RestartGame ();
		}
	}

	/// <summary>
	/// Does nothing when the dialogs controller has no fail-message label.
	/// </summary>
	protected void SetInstantFailMessage(String message) {
		if (gameDialogsController.lblInstantFailMessage != null) {
			gameDialogsController.lblInstantFailMessage.text = message;
		}
	}

    /// <summary>
    /// Restarts the replay button's rotation tween from its beginning and moves the button to z
    /// -28; resetReplayBtnMove undoes both, returning it to z 2 with zero rotation.
    /// </summary>
    public void setReplayBtnMove()
    {
        TweenRotation _TweenRotation = gameCommonController.btnReplay.gameObject.GetComponent<TweenRotation>();
        _TweenRotation.Reset();
        _TweenRotation.enabled = true;
        gameCommonController.btnReplay.gameObject.transform.localPosition = new Vector3(gameCommonController.btnReplay.gameObject.transform.localPosition.x, gameCommonController.btnReplay.gameObject.transform.localPosition.y,-28);
    }

    public void resetReplayBtnMove()
    {
        TweenRotation _TweenRotation = gameCommonController.btnReplay.gameObject.GetComponent<TweenRotation>();
        _TweenRotation.enabled = false;
        _TweenRotation.Reset();
        gameCommonController.btnReplay.gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
        gameCommonController.btnReplay.gameObject.transform.localPosition = new Vector3(gameCommonController.btnReplay.gameObject.transform.localPosition.x, gameCommonController.btnReplay.gameObject.transform.localPosition.y, 2);
    }

    /// <summary>
    /// Hides the replay button after restoring z to 2, the same resting depth resetReplayBtnMove
    /// uses.
    /// </summary>
    public void setReplayBtnDisappear()
    {
        gameCommonController.btnReplay.gameObject.transform.localPosition = new Vector3(gameCommonController.btnReplay.gameObject.transform.localPosition.x, gameCommonController.btnReplay.gameObject.transform.localPosition.y, 2);
        gameCommonController.btnReplay.gameObject.SetActive(false);
    }
}
