/*
 * Runs a five-wave cutting game in which the player swipes back and forth across a slider to cut a
 * vegetable exactly as many times as each wave's target asks. StartGame launches touchSlider, a
 * coroutine that restarts itself every 0.01 s, reads the touch, and calls cut each time the swipe
 * changes direction. cut raises totalScore, and Update times the wave and decides when it is over.
 * Reaching the target and then making no more cuts for half a second plays aniKnife, which leads
 * to NewWave or EndGame; overshooting runs showFail. Scores and times are stored multiplied by
 * randomInt, which RestartGame chooses, and are divided by it whenever they are read.
 */
using UnityEngine;
using System.Collections;

public class GameVegetable : GameBase {

	private iPhoneToMouse iPhoneInput;

	public Camera mainCamera;
	Ray ray;
	RaycastHit raycastHit ;
	
	/// <summary>
	/// Number of waves and the length of targetScore, whose entries RestartGame fills.
	/// </summary>
	int maxWaveCount = 5;
	int wave;
	
	bool isCountingTime;
	/// <summary>
	/// Sum of the scaled wave times, added only when a wave ends exactly on target; SetScore
	/// divides it by randomInt.
	/// </summary>
	float totalTimeSpent;
	float waveTimeSpent;
	bool hasFailed=false;
	
	public GameObject ImgCross;
	
	public GameObject tutorial;
	private bool isDisplayingTutorial = true;
	
	private Vector2 oldPosition = Vector2.zero;
	/// <summary>
	/// Direction latches: a swipe one way cuts once, and more movement that way cuts nothing until
	/// the finger reverses or lifts.
	/// </summary>
	private bool isLeftCut;
	private bool isRightCut;
	
	public GameObject ObjRadish;
	
	public UISprite ImgRadish;
	
	/// <summary>
	/// Values 1 to 3 select SpriteSlash[frame-1]; 0 means the next cut starts again at the first
	/// slash sprite.
	/// </summary>
	int currentRadishFrame;
	/// <summary>
	/// Seconds left before currentRadishFrame falls back to 0; each cut sets it to 1.
	/// </summary>
	float cuttingTime;
	
	public GameObject newVegetObj1;
	public GameObject newVegetObj2;
	
	public Transform startPos;
	public Transform stopPos;
	public Transform outPos;
	
	public GameObject[] SpriteSlash;
	public AudioClip cutSound;
	
	public UILabel lblScore;
	public UILabel lblTargetScore;
	
	private int totalScore;
	private int[] targetScore;

	/// <summary>
	/// Grace period of waitTimeForEnd (0.5 s) after the target is reached; any cut made during it
	/// counts as overshoot.
	/// </summary>
	private float EndTimeLeft;
	private bool isStartGame;
	private bool isEndGame;
	
	
	public TweenPosition tweenKnife;
	public AudioClip knifeSound;

	private float waitTimeForEnd = 0.5f;
	private int vegetableType = 0;

	/// <summary>
	/// Multiplier in 1..9998 applied to totalScore and waveTimeSpent, picked again on each
	/// RestartGame.
	/// </summary>
	private int randomInt=0;
		
	protected override void Start () {
		iPhoneInput = new iPhoneToMouse();
		base.Start();

		// Must exist before RestartGame runs, because RestartGame fills it.
		targetScore = new int[maxWaveCount];
		
		RestartGame();
	}

	protected override void StartGame() {
		isStartGame = true;
		isCountingTime = true;
		
		// Starts the self-repeating input loop; RestartGame's StopAllCoroutines is what ends it.
		StartCoroutine(touchSlider());
		
		isPlaying=true;
		
		lblTargetScore.gameObject.SetActive(true);
		lblScore.gameObject.SetActive(true);
		ObjRadish.SetActive(true);
		tutorial.SetActive(true);

	}

	void Update () {
		if (isCountingTime) {
			// Timing continues until the cut count reaches the target; for example, with target 12
			// and randomInt 40 it stops once totalScore reaches 480.
			if (totalScore < targetScore[wave]*randomInt) {
				waveTimeSpent += Time.deltaTime*randomInt;
				UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/randomInt);
				// Caps the displayed time at 99.9999 s.
				if (waveTimeSpent >= 99.9999f*randomInt) {
					waveTimeSpent = 99.9999f*randomInt;
					UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/randomInt);
				}
				
				if (cuttingTime>0) {
					cuttingTime-=Time.deltaTime;
				}
				else {
					// One second with no cut sends the slash sequence back to its first sprite.
					currentRadishFrame=0;
				}
			}
			else {
				isCountingTime = false;
			}
		} else if (!isEndGame) {
			// touchSlider keeps calling cut after timing stops, so totalScore can still rise here;
			// the wave succeeds only if the score stays equal to the target for the whole
			// EndTimeLeft.
			if (totalScore == targetScore[wave]*randomInt) {
				if (EndTimeLeft > 0) {
					EndTimeLeft -= Time.deltaTime;
				} else {
					isEndGame = true;
					// Only successful waves add their time.
					totalTimeSpent += waveTimeSpent;

					StartCoroutine(aniKnife());
				}
			} else if (totalScore > targetScore[wave]*randomInt) {
				// Any cut past the target during the grace period fails the wave.
				isEndGame = true;
				StartCoroutine(showFail());
			}
		}
	}

	protected virtual IEnumerator cut(){
		
		totalScore += (1*randomInt);
		// The label shows the cuts remaining and stops updating once that number would go
		// negative.
		if (targetScore[wave] - totalScore/randomInt >= 0) {
			lblScore.text = string.Format("{0:D2}", targetScore[wave] - totalScore/randomInt);
		}
		

		AudioUtil.GetInstance().PlaySoundEffect(cutSound);
		
		// Cycles the frame 1, 2, 3, 1, ... across consecutive cuts; from 0 it starts at 1.
		if (currentRadishFrame > 0 && currentRadishFrame < 3){
			currentRadishFrame++;
		}
		else{
			currentRadishFrame = 1;
		}
		
		cuttingTime = 1;
		
		// SpriteSlash needs at least three entries so that frame-1 stays in range.
		GameObject newSlashObj = Instantiate(SpriteSlash[currentRadishFrame-1]) as GameObject;
		newSlashObj.transform.parent = transform;
		newSlashObj.transform.localScale = SpriteSlash[currentRadishFrame-1].transform.localScale;
		
		TweenAlpha.Begin(newSlashObj, 0f, 1f);
		
		// The slash lands at a random offset about 40 units up and is rotated 60 to 120 degrees.
		TweenPosition.Begin(newSlashObj, 0f, new Vector3(Random.Range(-2f, 2f), Random.Range(-20f, 20f) + 40f, 0));
		
		Quaternion rotation = Quaternion.identity;
		rotation.eulerAngles = new Vector3(0f, 0f, Random.Range(60f, 120f));
		TweenRotation.Begin(newSlashObj, 0, rotation);
		
		// The slash is fully visible for 0.1 s, fades over 0.5 s, and is destroyed 0.7 s after the
		// cut.
		yield return new WaitForSeconds(0.1f);
		TweenAlpha.Begin(newSlashObj, 0.5f, 0f);
		yield return new WaitForSeconds(0.6f);
		Destroy(newSlashObj);
		
	}

	protected virtual IEnumerator aniKnife(){
		tweenKnife.gameObject.SetActive(true);
		tweenKnife.enabled =true;
		yield return new WaitForSeconds(0);

		yield return new WaitForSeconds(0.1f);
		// Swaps the sprite to the cut version for the current vegetableType.
		ImgRadish.spriteName = "vegetable_"+vegetableType+"-cut";
		
		yield return new WaitForSeconds(0.01f);
		AudioUtil.GetInstance().PlaySoundEffect(cutSound);
		yield return new WaitForSeconds(0.01f);
		AudioUtil.GetInstance().PlaySoundEffect(cutSound);
		yield return new WaitForSeconds(0.01f);
		AudioUtil.GetInstance().PlaySoundEffect(cutSound);
		
		yield return new WaitForSeconds(0.2f);
		
		// wave is zero-based, so waves 0 to 3 continue to the next wave and wave 4 ends the game.
		if(wave < maxWaveCount-1){
			StartCoroutine(NewWave(false, false));
			isPlaying=false;
		}
		else{
			EndGame(false);
			isPlaying=false;
		}
		
	}
	
	
	protected virtual IEnumerator touchSlider (){
		
		// Records the touch x, waits 0.01 s and compares: a move of more than 3% of the screen
		// width in that time counts as a swipe, for example more than 32.4 px on a 1080 px wide
		// screen.
		if (isStartGame && !isEndGame){
			if(iPhoneInput.touchCount>0){
				iPhoneToMouse.pos touchP0 = iPhoneInput.GetTouch(0);
				oldPosition.x   = touchP0.position.x;
			}
		}
		
		yield return new WaitForSeconds(0.01f);
		
		if (isStartGame && !isEndGame){
			
			if(iPhoneInput.touchCount>0){
				if (iPhoneInput.GetTouch(0).phase == iPhoneTouchPhase.Moved){
						ray  = mainCamera.ScreenPointToRay(iPhoneInput.GetTouch(0).position);
						// Only moves whose ray, cast up to 15 units, hits an object named BtnSlide
						// count; the first such move hides the tutorial.
						if(Physics.Raycast(ray,out raycastHit,15)){
							GameObject objectHit = raycastHit.transform.gameObject;
							if(objectHit.name == "BtnSlide"){
								if (isDisplayingTutorial){
									tutorial.SetActive(false);
									isDisplayingTutorial = false;
								}
								
								iPhoneToMouse.pos touchP1 = iPhoneInput.GetTouch(0);
								float dist   = touchP1.position.x - oldPosition.x;
								float reallyDist   = dist/(float)Screen.width;
								// A leftward swipe clears the right latch so that the next
								// rightward swipe can cut.
								if ( reallyDist < -0.03f) {
									isRightCut = false;
									if (!isLeftCut){
										isLeftCut = true;
										StartCoroutine(cut());
									}
								}
								
								else if(reallyDist > 0.03f){
									isLeftCut = false;
									if (!isRightCut){
										isRightCut = true;
										StartCoroutine(cut());
									}
								}
							}
						
					}
				}
				else if (iPhoneInput.touchCount>0){
					// Lifting the finger clears both latches, so a new swipe in either direction
					// cuts.
					if (iPhoneInput.GetTouch(0).phase == iPhoneTouchPhase.Ended) {
						isRightCut = false;
						isLeftCut = false;
					}
				}
			}		
		}
		
		// Each pass starts the next one before it ends, which keeps the polling going until
		// StopAllCoroutines.
		StartCoroutine(touchSlider ());
	}

	private IEnumerator showFail(){
		// Makes SetScore report 99.99 instead of the time.
		hasFailed = true;
		ImgCross.SetActive(true);
		Vector3 oriScale = ImgCross.gameObject.transform.localScale;
		// The cross starts at 80% size, grows to 120% over 0.1 s, then returns to full size over
		// the next 0.1 s.
		ImgCross.gameObject.transform.localScale = new Vector3(oriScale.x * 0.8f, oriScale.y * 0.8f, 1f); 
		Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms()
			.Prop("localScale",new Vector3(oriScale.x * 1.2f, oriScale.y * 1.2f, 1f))
				.Ease(Holoville.HOTween.EaseType.EaseInOutBounce);
		Holoville.HOTween.HOTween.To(ImgCross.gameObject.transform, 0.1f, parms);
		parms = new Holoville.HOTween.TweenParms()
			.Prop("localScale",new Vector3(oriScale.x  , oriScale.y, 1f))
				.Ease(Holoville.HOTween.EaseType.EaseInOutBounce)
					.Delay(0.1f);
		Holoville.HOTween.HOTween.To(ImgCross.gameObject.transform, 0.1f, parms);
		
		yield return new WaitForSeconds(0.6f);
		ImgCross.SetActive(false);
		
		// Outside arcade mode the fail message names the wave's target; in arcade mode the game
		// simply ends.
		if(!gameUtil.isArcadeMode){			
			SetInstantFailMessage(Localization.instance.Get("lv_Vegetable_fail_1") + " " + targetScore[wave] + " " + Localization.instance.Get("lv_Vegetable_fail_2"));
			StartCoroutine(Failed());
		}else{	
			EndGame(true);
			isPlaying=false;
		}
	}

	void BtnRedClicked(){
		BtnClicked(0);
	}
	void BtnGreenClicked(){
		BtnClicked(1);
	}
	void BtnBlueClicked(){
		BtnClicked(2);
	}
	void BtnClicked(int num){
		if (isCountingTime) {
		}
	}
	
	void BtnRedReleased(){
		BtnReleased(0);
	}
	void BtnGreenReleased(){
		BtnReleased(1);
	}
	void BtnBlueReleased(){
		BtnReleased(2);
	}
	void BtnReleased(int num){
		if (isCountingTime) {
		}
	}
	
	public override void BtnReplayClicked () {
		if (isPlaying || dialogOut.gameObject.activeSelf) { //prevent double tap at replay button
			base.BtnReplayClicked ();
		}
	}

	public override void RestartGame() {
		
		// Stops touchSlider's loop and any pending cut, knife or fail coroutine before the state
		// is reset.
		StopAllCoroutines();
		base.RestartGame();
		
		isPlaying = false;
		isCountingTime = false;
		
		// A new multiplier each round; every scaled field below is reset along with it.
		randomInt = Random.Range(1, 9999);
		
		totalTimeSpent = 0f;
		waveTimeSpent = 0f*randomInt;
		wave = 0;
		UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/randomInt);
		
		// Targets for all waves sum to 63, with wave 0 fixed at 5. For example, if waves 1 to 3
		// roll 20, 15 and 10, runningSum is 50 and the last wave gets 13.
		int sum = 63;
		int runningSum = 0;

		for (int i = 0; i < targetScore.Length; i++) {
			if (i == 0) {
				targetScore [0] = 5;
				runningSum += targetScore [i];
			} else if (i != targetScore.Length - 1) {
				// Random.Range with ints excludes the upper bound, so this gives 1 to 30.
				targetScore [i] = Random.Range (1, 31);
				runningSum += targetScore [i];
				
				// Rerolls until the running sum leaves at least one cut for each later wave, the
				// last one included.
				while (runningSum > sum - (targetScore.Length - 1 - i)) {
					runningSum -= targetScore[i];
					targetScore[i] = Random.Range (1, 31);
					runningSum += targetScore [i];
				}
			} else {
				// Never below 1, because the reroll left room for it.
				targetScore [i] = sum - runningSum;
			}
		}

		
		
		isCountingTime = false;
		ImgCross.SetActive(false);

		
		totalScore = 0*randomInt;
		
		
		isLeftCut = false;
		isRightCut = false;
		
		// Both labels start out equal to the first target.
		lblScore.text = string.Format("{0:D2}", targetScore[wave]- totalScore/randomInt);
		lblTargetScore.text = string.Format("{0:D2}", targetScore[wave]);
		
		
		lblTargetScore.gameObject.SetActive(false);
		lblScore.gameObject.SetActive(false);
		
		EndTimeLeft = waitTimeForEnd;
		isEndGame =false;
		
		isStartGame = false;
		
		currentRadishFrame=0;
		cuttingTime = 0;
		
		destroyClone();
		
		tweenKnife.gameObject.SetActive(false);
		tweenKnife.enabled = false;
		tweenKnife.Reset();
		
		ObjRadish.SetActive(false);
		
		vegetableType = 0;
		// Wave 0 always uses vegetable 0; NewWaveAfterShowingScore switches between 0 and 1.
		ImgRadish.spriteName = "vegetable_"+vegetableType+"-o";
		
		tutorial.SetActive(false);
		isDisplayingTutorial = true;
	}

	protected override int CalculateWaveScore() {
		int score = 0;
		// Thresholds scale with the target: under 0.15 s per cut gives 1, under 0.2 s per cut
		// gives 2, and slower gives 0. For a 20-cut wave, under 3 s gives 1 and under 4 s gives 2.
		if (waveTimeSpent < 0.15f * targetScore[wave] * randomInt) {
			score = 1;
		} else if (waveTimeSpent < 0.2f * targetScore[wave] * randomInt) {
			score = 2;
		}
		
		return score;
	}

	protected override void NewWaveAfterShowingScore() {
		isPlaying = true;
		// Moves to the next target; aniKnife only leads here when wave < maxWaveCount-1, so wave
		// stays in range.
		wave++;
		
		if(vegetableType == 1){
			vegetableType = 0;
		}
		else{
			vegetableType = 1;
		}
		
		isCountingTime = false;
		waveTimeSpent = 0f*randomInt;
		UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/randomInt);
		hasFailed = false;
		
		totalScore = 0*randomInt;
		
		
		isLeftCut = false;
		isRightCut = false;
		
		lblScore.text = string.Format("{0:D2}", targetScore[wave]- totalScore/randomInt);
		lblTargetScore.text = string.Format("{0:D2}", targetScore[wave]);
		
		
		EndTimeLeft = waitTimeForEnd;
		isEndGame =false;
		
		isCountingTime = true;
		isStartGame = true;
		
		currentRadishFrame=0;
		ImgRadish.spriteName = "vegetable_"+vegetableType+"-o";
		cuttingTime = 0;
		
		
		destroyClone();
		
		tweenKnife.gameObject.SetActive(false);
		tweenKnife.enabled = false;
		tweenKnife.Reset();

	}

	protected override void SetScore() {
		if (!hasFailed) {
			// Reports the total time of successful waves in seconds; the check receives both this
			// result and its scaled inputs.
			gameUtil.gameScore = totalTimeSpent/randomInt;
			gameUtil.checkScoreHackForTimer1(gameUtil.gameScore, totalTimeSpent, randomInt, 0);
		} else {
			gameUtil.gameScore = 99.99f;
		}
	}
	
	private IEnumerator Failed() {
		// The dialog opens 0.5 s after FailGame.
		FailGame();
		isPlaying = false;
		yield return new WaitForSeconds(0.5f);
		dialogOut.gameObject.SetActive(true);
	}
	
	private void destroyClone(){
		// Removes every object tagged clone.
		GameObject[] clones = GameObject.FindGameObjectsWithTag("clone");
	    for (int i= 0; i < clones.Length; i++){
	    	GameObject clone = clones[i];
			
			Destroy(clone);
	    }
	}
}
