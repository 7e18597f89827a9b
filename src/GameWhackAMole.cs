/*
 * Runs a 10-second whack-a-mole round over three holes. playMole raises one mole at a time, always
 * in a different hole from the previous one. Each of the three buttons swings its hammer and
 * scores a hit if that hole's mole has finished rising. Update counts the time down, pulls the
 * last mole back just before zero, and ends the game. The hit count, the elapsed time and the
 * current hole index are stored multiplied by randomInt, which RestartGame chooses, and are
 * divided by it wherever they are read or used as an index.
 */
using UnityEngine;
using System.Collections;

public class GameWhackAMole : GameBase {
		
	/// <summary>
	/// Upper limit on how many moles one round raises.
	/// </summary>
	int maxMole = 20;
	int wave;
	
	bool isCountingTime;
	/// <summary>
	/// Round length in unscaled seconds, set to 10 in RestartGame.
	/// </summary>
	float timeLimit;
	float waveTimeSpent;
	
	public GameObject tutorial;
	
	public GameObject ImgHandClick;
	
	public Transform[] tutorialPos;
	
	int amountMole;
	
	public UILabel lblTime1;
	public UILabel lblTime2;
	
	
	public GameObject[] ImgMole;
	
	UISprite[] SpriteMole;
	
	UISpriteAnimation[] SpriteAniMole;
	
	TweenTransform[] TtMole;
	
	public Transform[] startPos;
	public Transform[] appearPos;
	
	public TweenRotation[] ImgHammer;
	
	public GameObject[] prefabMiss;
	
	/// <summary>
	/// Index of the active hole times randomInt; -randomInt means no mole has been chosen yet.
	/// </summary>
	int currentMole;
	/// <summary>
	/// One flag per hole, true from the moment that hole's mole finishes rising until it starts
	/// sinking.
	/// </summary>
	bool[] canHitMole;
	
	int totalScore;
	
	public AudioClip audioHammer;

	private bool isEndGame;
	
	private int randomInt=0;

	protected override void Start () {
		base.Start();
		
		SpriteMole = new UISprite[ImgMole.Length];
		SpriteAniMole = new UISpriteAnimation[ImgMole.Length];
		TtMole = new TweenTransform[ImgMole.Length];
		// Three holes; the Btn handlers pass indexes 0 to 2.
		canHitMole = new bool[3];
		
		// SpriteMole, SpriteAniMole and TtMole line up with ImgMole by index.
		for( int i =0; i< ImgMole.Length;i++){
			SpriteMole[i] = ImgMole[i].GetComponent<UISprite>();
			SpriteAniMole[i] = ImgMole[i].GetComponent<UISpriteAnimation>();
			TtMole[i] = ImgMole[i].GetComponent<TweenTransform>();
		}
				
		RestartGame();
	}

	protected override void StartGame() {
		isCountingTime = true;
		isPlaying=true;
		
		// Starts the self-repeating mole loop, which ends only through StopAllCoroutines.
		StartCoroutine(playMole());
	}

	void Update () {
		if (isCountingTime) {
			waveTimeSpent += Time.deltaTime*randomInt;
			
			
			// timeLimit is the unscaled 10 s budget. Remaining time is the budget minus the
			// descaled elapsed time.
			if (timeLimit - waveTimeSpent/randomInt > 0) {
				UpdateTimer3(lblTime1, lblTime2, timeLimit - waveTimeSpent/randomInt);
				
				// With under 0.1 s left, sinks the current mole once; isEndGame keeps this from
				// repeating.
				if (timeLimit - waveTimeSpent/randomInt < 0.1f && !isEndGame) {
					StartCoroutine(runMole());
					isEndGame = true;
				}

			} else {
				// Clamps elapsed time to the limit so the timer shows no time remaining when the
				// game ends.
				waveTimeSpent = timeLimit*randomInt;
				UpdateTimer3(lblTime1, lblTime2, timeLimit - waveTimeSpent/randomInt);
				
				isCountingTime = false;
				EndGame(true);
				isPlaying = false;
				
				tutorial.SetActive(false);
			}
		}
	}

	protected virtual IEnumerator runMole(){
		// The same sinking sequence as in playMole: block hits, tween from appearPos back to
		// startPos, then hide the mole.
		canHitMole[currentMole/randomInt] = false;
		
		TtMole[currentMole/randomInt].enabled = false;
		TtMole[currentMole/randomInt].from = appearPos[currentMole/randomInt];
		TtMole[currentMole/randomInt].to = startPos[currentMole/randomInt];
		TtMole[currentMole/randomInt].Reset();
		TtMole[currentMole/randomInt].enabled = true;
		
		yield return new WaitForSeconds(TtMole[currentMole/randomInt].duration);
	
		ImgMole[currentMole/randomInt].SetActive(false);
				
	}
				
	protected virtual IEnumerator playMole(){
		
		// The first call only picks a starting index and shows no mole, so the code below chooses
		// a different hole and the first mole appears there.
		if(currentMole== -1*randomInt){
			currentMole = Random.Range(0,3)*randomInt;
		}
		else{		
		
			// Blocks hits, plays TtMole in reverse (appearPos to startPos), and hides the mole
			// once the tween's duration has passed.
			canHitMole[currentMole/randomInt] = false;
			
			TtMole[currentMole/randomInt].enabled = false;
			TtMole[currentMole/randomInt].from = appearPos[currentMole/randomInt];
			TtMole[currentMole/randomInt].to = startPos[currentMole/randomInt];
			TtMole[currentMole/randomInt].Reset();
			TtMole[currentMole/randomInt].enabled = true;
			
			yield return new WaitForSeconds(TtMole[currentMole/randomInt].duration);
		
			ImgMole[currentMole/randomInt].SetActive(false);
		
		}
		
		// No new mole appears once 0.1 s or less remains, matching Update's cutoff.
		if (timeLimit - waveTimeSpent/randomInt > 0.1f ) {
			if(amountMole<maxMole){
				amountMole ++;
				int r =Random.Range(0,3);
				// Rerolls until the hole differs from the last one; for example, after hole 1 only
				// 0 or 2 can come up.
				while(r ==currentMole/randomInt){
					r  =Random.Range(0,3);
				}
				currentMole =r*randomInt;
				
				ImgMole[currentMole/randomInt].SetActive(true);
				SpriteAniMole[currentMole/randomInt].enabled = false;
				SpriteMole[currentMole/randomInt].spriteName = "whack_a_mole_mole-normal";
				
				TtMole[currentMole/randomInt].enabled = false;
				TtMole[currentMole/randomInt].from = startPos[currentMole/randomInt];
				TtMole[currentMole/randomInt].to = appearPos[currentMole/randomInt];
				TtMole[currentMole/randomInt].Reset();
				TtMole[currentMole/randomInt].enabled = true;
				
				yield return new WaitForSeconds(TtMole[currentMole/randomInt].duration);
				
				// The mole becomes hittable only after its rise finishes; the hand hint moves to
				// that hole.
				canHitMole[currentMole/randomInt] = true;
				ImgHandClick.SetActive(true);
				ImgHandClick.transform.localPosition = new Vector3( tutorialPos[currentMole/randomInt].localPosition.x, tutorialPos[currentMole/randomInt].localPosition.y, tutorialPos[currentMole/randomInt].localPosition.z);
				
			}
		}
		
		
		// The pause between moles is 0.5 to 1.8 s, on top of the rise and sink times.
		yield return new WaitForSeconds(2f-Random.Range(0.2f, 1.5f));
		
		StartCoroutine(playMole());
	}

	protected virtual IEnumerator shakeOnce(int num){
		float shakeTime = 0.01f;
		float shiftShake = 10f;
		
		// Dips the mole 10 units down for 0.01 s, then sends it up 10 and back; each target is
		// computed from the mole's position at that moment.
		TweenPosition tween = TweenPosition.Begin(ImgMole[num], shakeTime, new Vector3(ImgMole[num].transform.localPosition.x, ImgMole[num].transform.localPosition.y + shiftShake*-1, ImgMole[num].transform.localPosition.z));
		tween.method = UITweener.Method.BounceIn;
		tween.ignoreTimeScale = false;
		
		yield return new WaitForSeconds(shakeTime);
		
		tween = TweenPosition.Begin(ImgMole[num], shakeTime, new Vector3(ImgMole[num].transform.localPosition.x, ImgMole[num].transform.localPosition.y, ImgMole[num].transform.localPosition.z));
		tween.method = UITweener.Method.BounceIn;
		tween = TweenPosition.Begin(ImgMole[num], shakeTime, new Vector3(ImgMole[num].transform.localPosition.x, ImgMole[num].transform.localPosition.y + shiftShake, ImgMole[num].transform.localPosition.z));
		tween.method = UITweener.Method.BounceIn;
		
		yield return new WaitForSeconds(shakeTime);
		
		tween = TweenPosition.Begin(ImgMole[num], shakeTime, new Vector3(ImgMole[num].transform.localPosition.x, ImgMole[num].transform.localPosition.y, ImgMole[num].transform.localPosition.z));
		tween.method = UITweener.Method.BounceIn;
		
		yield return new WaitForSeconds(shakeTime);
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
		// Only the pressed hammer stays visible, and its rotation tween restarts from the
		// beginning.
		if (isCountingTime) {
			switch(num){
			case 0:
				ImgHammer[1].gameObject.SetActive(false);
				ImgHammer[2].gameObject.SetActive(false);
				break;
				
			case 1:
				ImgHammer[0].gameObject.SetActive(false);
				ImgHammer[2].gameObject.SetActive(false);
				break;
			case 2:
				ImgHammer[0].gameObject.SetActive(false);
				ImgHammer[1].gameObject.SetActive(false);
			break;
			}
			
			ImgHammer[num].gameObject.SetActive(true);
			ImgHammer[num].enabled = false;
			ImgHammer[num].Reset();
			ImgHammer[num].enabled = true;
			
			// canHitMole stays true after a hit, so each press while the mole is up adds one.
			if(canHitMole[num]){
				SpriteMole[num].spriteName = "whack_a_mole_mole-beat-1";
				SpriteAniMole[num].enabled = true;
				
				StartCoroutine(shakeOnce(num));
				
				totalScore += (1*randomInt);
				// Shows the hit count in three digits, for example 7 as 007.
				lblTimer1.text = string.Format("{0:D3}", totalScore/randomInt);
				
				AudioUtil.GetInstance().PlaySoundEffect(audioHammer);				
			}
			else{
				// A press on an empty hole spawns a copy of that hole's miss prefab at the
				// prefab's own local position.
				GameObject miss = Instantiate(prefabMiss[num]) as GameObject;
				miss.transform.parent = transform;
				miss.transform.localScale = prefabMiss[num].transform.localScale;
				miss.transform.localPosition = prefabMiss[num].transform.localPosition;
			}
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
		// Stops the playMole, runMole and shake coroutines before resetting.
		StopAllCoroutines();
		base.RestartGame();
		destroyClone();
		
		randomInt = Random.Range(1, 9999);
		
		isPlaying = false;
		isCountingTime = false;
		timeLimit = 10f;
		waveTimeSpent = 0f*randomInt;
		wave = 0;
		UpdateTimer3(lblTime1, lblTime2, timeLimit - waveTimeSpent/randomInt);
		
		amountMole = 0;
		isEndGame = false;
		
		// Marks that no mole exists yet, so playMole's first pass only chooses an index.
		currentMole = -1*randomInt;
		totalScore = 0*randomInt;
		lblTimer1.text = "000";
		
		// ImgHammer's length also bounds the mole arrays here, so those arrays need at least that
		// many entries.
		for(int i = 0; i < ImgHammer.Length; i++){
			ImgHammer[i].enabled = false;
			ImgHammer[i].Reset();
			ImgHammer[i].gameObject.SetActive(false);
			SpriteAniMole[i].enabled = false;
			SpriteMole[i].spriteName = "whack_a_mole_mole-normal";
			ImgMole[i].SetActive(false);
		}
		
		ImgHandClick.SetActive(false);
		
		// The tutorial shows only when GetGameUtilScoreAllGrade for this level is not above zero.
		if(gameUtil.GetGameUtilScoreAllGrade((int)gameUtil.gameLevel) > 0){
			tutorial.SetActive(false);
		}else{			
			tutorial.SetActive(true);
		}
	}

	protected override int CalculateWaveScore() {
		int score = 0;
		// Times are in scaled seconds: under 1 s gives 1, under 3 s gives 2, and anything slower
		// gives 0.
		if (waveTimeSpent < 1f * randomInt) {
			score = 1;
		} else if (waveTimeSpent < 3f * randomInt) {
			score = 2;
		}
		
		return score;
	}

	protected override void NewWaveAfterShowingScore() {
        isPlaying = true;
    	wave++;
    	isCountingTime = false;
    	waveTimeSpent = 0f*randomInt;
    	// waveTimeSpent is 0 here, so the timer shows 0 rather than timeLimit.
    	UpdateTimer3(lblTime1, lblTime2, waveTimeSpent/randomInt);
	}

	protected override void SetScore() {
		// Reports whole hits; the check receives both this result and its scaled form.
		gameUtil.gameScore = totalScore/randomInt;
		gameUtil.checkScoreHackForPoint((int)gameUtil.gameScore, totalScore, randomInt);
	}

	
	
	private IEnumerator Failed() {
		FailGame();		
		isPlaying = false;
		yield return new WaitForSeconds(0.5f);
		dialogOut.gameObject.SetActive(true);
		// Also ends the playMole loop once the dialog appears.
		StopAllCoroutines();
	}

	private void resetAllTween(){
		// Rewinds every TweenPosition, TweenRotation and TweenTransform on objects tagged tween;
		// stopAllTween below disables the same set instead.
		GameObject[] tweenObjects = GameObject.FindGameObjectsWithTag("tween");
	    for (int i= 0; i < tweenObjects.Length; i++){
	    	GameObject child = tweenObjects[i];
			
			TweenPosition tweenPos = child.GetComponent<TweenPosition>();
			if(tweenPos){
				tweenPos.Reset();
			}
			
			TweenRotation tweenRot = child.GetComponent<TweenRotation>();
			if(tweenRot){
				tweenRot.Reset();
			}
			
			TweenTransform tweenTrans = child.GetComponent<TweenTransform>();
			if(tweenTrans){
				tweenTrans.Reset();
			}
	    }
	}
	
	private void stopAllTween(){
		GameObject[] tweenObjects = GameObject.FindGameObjectsWithTag("tween");
	    for (int i= 0; i < tweenObjects.Length; i++){
	    	GameObject child = tweenObjects[i];
			
			TweenPosition tweenPos = child.GetComponent<TweenPosition>();
			if(tweenPos){
				tweenPos.enabled =false;
			}
			
			TweenRotation tweenRot = child.GetComponent<TweenRotation>();
			if(tweenRot){
				tweenRot.enabled =false;
			}
			
			TweenTransform tweenTrans = child.GetComponent<TweenTransform>();
			if(tweenTrans){
				tweenTrans.enabled =false;
			}
	    }
	}
	
	private void destroyClone(){
		// Removes every object tagged clone.
		GameObject[] clones = GameObject.FindGameObjectsWithTag("clone");
	    for (int i= 0; i < clones.Length; i++){
	    	GameObject child = clones[i];
			
			Destroy(child);
	    }
	}
	
	/// <summary>
	/// Shuffles the array in place by swapping each slot with a random slot at or after it.
	/// Random.Range(i, Length) excludes Length, so for 3 items the first swap picks 0 to 2, the
	/// second picks 1 to 2, and the last can only pick 2.
	/// </summary>
	private void ShuffleArray(int[] array)
	{
	    for (int i = 0; i < array.Length; i++)
	    {
	        int tmp = array[i];
	        int r =Random.Range(i, array.Length);
	        array[i] = array[r];
	        array[r] = tmp;
	    }
	}
}
