/*
 * Runs a seven-wave recognition round: each wave one randomly chosen UFO sprite slides across the
 * screen, and three buttons show that sprite plus two other distinct ones in shuffled order.
 * moveUfo starts the slide and turns on the timer halfway through it, and BtnClicked stops the
 * timer and compares the chosen button's id with ufoId. A right pick starts NewWave, or EndGame
 * after the last wave, and NewWaveAfterShowingScore sets up the next wave, moving the truck
 * further left. Elapsed times are stored multiplied by randomInt and divided back out wherever
 * they are shown or scored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameGlimpseMan : GameBase
{
	private int wave = 0;
	private int maxWaveCount = 7;
	private bool isCountingTime = false;
	private float totalTimeSpent = 0;
	private float waveTimeSpent = 0;
	private bool hasFailed = false;

	public GameObject ImgRTruck;
	public GameObject[] spriteUFO;
	public GameObject ImgCross;
	public UISprite[] imgButtons;

	private GameObject currentUFO;
	private int ufoId;
	private int[] btnIds;
	/// <summary>
	/// Starting slide duration in seconds; speedTimeForMove is reset to it on restart and then
	/// shrinks by shiftSpeed each wave.
	/// </summary>
	private float speedTotalTimeForMove = 2f; 
	private float speedTimeForMove;
	private float truckX;
	private float shiftSpeed = 0.3f;

	/// <summary>
	/// Multiplier for all stored times, redrawn on every restart in the range 1 to 9998.
	/// </summary>
	private int randomInt;

	protected override void Start()
	{
		base.Start();
		btnIds = new int[] {0,1,2};
		truckX = 256;
		speedTimeForMove = speedTotalTimeForMove;
		RestartGame();
	}

	protected override void StartGame()
	{
		StartCoroutine(moveUfo());
		isPlaying = true;
	}

	void Update()
	{
		if (isCountingTime) {
			// Time is added scaled by randomInt, so dividing by it gives seconds; the label shows
			// milliseconds padded to four digits, e.g. 0.25 s gives "0250".
			waveTimeSpent += Time.deltaTime*randomInt;
			lblTimer1.text = string.Format("{0:D4}", (int)((waveTimeSpent / randomInt)*1000) );
			// Caps the wave time at 9.9999 s so the label never needs more than four digits and
			// stops at "9999".
			if (waveTimeSpent >= 9.9999f*randomInt) {
				waveTimeSpent = 9.9999f*randomInt;
				lblTimer1.text = string.Format("{0:D4}", (int)((waveTimeSpent / randomInt)*1000) );
			}
		}
	}

	private void renewUfoId()
	{
		ufoId = Random.Range(0, spriteUFO.Length);
		currentUFO = spriteUFO[ufoId];
	}

	/// <summary>
	/// Needs at least three UFO sprites; with fewer, the while loops can never find distinct ids.
	/// </summary>
	private void renewBtnImage()
	{
		// Slot 0 always gets the right answer before shuffling, and the other two slots are
		// redrawn until they differ from it and from each other.
		btnIds[0] = ufoId;
		btnIds[1] = Random.Range(0, spriteUFO.Length);
		btnIds[2] = Random.Range(0, spriteUFO.Length);

		while(btnIds[1] == ufoId) {
			btnIds[1] = Random.Range(0, spriteUFO.Length);
		}
		while(btnIds[2] == ufoId || btnIds[2] == btnIds[1]) {
			btnIds[2] = Random.Range(0, spriteUFO.Length);
		}

		ShuffleArray(btnIds);

		// Button i shows sprite "et_" plus btnIds[i], which is the same index BtnClicked later
		// compares against ufoId.
		for(int i =0;i< btnIds.Length;i++)
		{
			imgButtons[i].spriteName = "et_" + btnIds[i];
			if (!imgButtons[i].gameObject.activeInHierarchy) {
				imgButtons[i].gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Slides the current UFO from wherever it sits (x = 650 after a reset) to x = -650 over
	/// speedTimeForMove seconds.
	/// </summary>
	protected virtual IEnumerator moveUfo()
	{
		TweenPosition tweenP = TweenPosition.Begin(currentUFO, speedTimeForMove, new Vector3(-650f, currentUFO.transform.localPosition.y, currentUFO.transform.localPosition.z));
		tweenP.ignoreTimeScale = false;

		yield return new WaitForSeconds(speedTimeForMove*0.5f);
		// Clicks before this point are ignored, because BtnClicked only acts while the timer runs.
		isCountingTime = true;

		// Shortens the slide by 0.3 s per call while it is above 0.5 s; once it is at or below 0.5
		// s it is pinned to 0.5 s. The new value applies to the second wait and the next wave.
		if (speedTimeForMove > 0.5f) {
			speedTimeForMove -= shiftSpeed;
		} else {
			speedTimeForMove = 0.5f;
		}

		yield return new WaitForSeconds(speedTimeForMove *0.5f);
	}

	protected virtual IEnumerator moveTruck()
	{
		// Moves the truck 18 units left of 256 per wave, e.g. wave 3 gives x = 256 - 54 = 202.
		TweenPosition tweenP = TweenPosition.Begin(ImgRTruck, 0.2f, new Vector3(truckX - (wave*18f), 44f, 0f));
		tweenP.ignoreTimeScale = false;

		yield return new WaitForSeconds(speedTimeForMove*0.5f);
	}

	/// <summary>
	/// Forward Fisher-Yates shuffle; Random.Range with ints excludes the upper bound, so r lies
	/// between i and the last index.
	/// </summary>
	void ShuffleArray(int[] array)    
	{    
		for (int i = 0; i < array.Length; i++ )    
		{    
			int tmp = array[i];    
			int r = Random.Range(i, array.Length);    
			array[i] = array[r];    
			array[r] = tmp;    
		}    
	}   

	void BtnRedClicked()
	{
		BtnClicked(0);
	}
	
	void BtnGreenClicked()
	{
		BtnClicked(1);
	}

	void BtnBlueClicked()
	{
		BtnClicked(2);
	}

	void BtnClicked(int num) {
		// The timer flag also acts as a one-shot latch, so a second click in the same wave does
		// nothing.
		if (isCountingTime) {
			isCountingTime = false;
			totalTimeSpent += waveTimeSpent;
			if (btnIds[num] == ufoId) {
				// With maxWaveCount 7, waves 0 to 5 continue and a right pick on wave 6 ends the
				// game.
				if (wave < maxWaveCount - 1) {
					StartCoroutine(NewWave(false,false));
					isPlaying = false;
				} else {
					EndGame(false);
					isPlaying = false;
				}
			} else {
				hasFailed = true;
				if (!gameUtil.isArcadeMode) {
					SetInstantFailMessage(Localization.instance.Get("lv_GlimpseMan_fail"));
					StartCoroutine(Failed());
				} else {
					EndGame(true);
					isPlaying = false;
				}
			}
		}
	}

	void BtnRedReleased()
	{
		BtnReleased(0);
	}
	
	void BtnGreenReleased()
	{
		BtnReleased(1);
	}

	void BtnBlueReleased()
	{
		BtnReleased(2);
	}

	void BtnReleased(int num) {
		if (isCountingTime) {
		}
	}

	public override void BtnReplayClicked ()
	{
		// Replay only passes through while a wave is being played or the fail dialog is showing.
		if (isPlaying || dialogOut.gameObject.activeSelf) {
			base.BtnReplayClicked ();
		}
	}

	public override void RestartGame()
	{
		// Tweens and coroutines are stopped first so a running moveUfo cannot switch the timer
		// back on after the reset.
		stopAllTween();
		StopAllCoroutines();
		base.RestartGame();
		randomInt = Random.Range(1, 9999);
		isPlaying = false;
		isCountingTime = false;
		hasFailed = false;
		totalTimeSpent = 0;
		waveTimeSpent = 0*randomInt;
		wave = 0;
		lblTimer1.text = string.Format("{0:D4}", (int)(waveTimeSpent / randomInt)) ;
		
		
		renewUfoId();
		renewBtnImage();

		// Returns the truck to its start x of 256 over two seconds.
		TweenPosition tweenP = TweenPosition.Begin(ImgRTruck, 2f, new Vector3(256f, 44f, 0f));
		tweenP.ignoreTimeScale = false;

		for (int i=0; i<spriteUFO.Length; i++) {
			spriteUFO[i].transform.localPosition = new Vector3(650f, spriteUFO[i].transform.localPosition.y, spriteUFO[i].transform.localPosition.z);
		}

		speedTimeForMove = speedTotalTimeForMove;

	}

	protected override int CalculateWaveScore()
	{
		int result = 0;
		// Thresholds are in real seconds scaled by randomInt: under 0.4 s gives 1, under 0.7 s
		// gives 2, anything slower gives 0.
		if (waveTimeSpent < 0.4f*randomInt)
		{
			result = 1;
		}
		else if (waveTimeSpent < 0.7f*randomInt)
		{
			result = 2;
		}
		
		return result;
	}
	
	protected override void NewWaveAfterShowingScore()
	{
		isPlaying = true;
		wave++;
		waveTimeSpent = 0*randomInt;
		lblTimer1.text = string.Format("{0:D4}", (int)(waveTimeSpent / randomInt)) ;
		
		hasFailed = false;
		
		renewUfoId();
		renewBtnImage();

		stopAllTween ();

		for (int i=0; i<spriteUFO.Length; i++) {
			spriteUFO[i].transform.localPosition = new Vector3(650f, spriteUFO[i].transform.localPosition.y, spriteUFO[i].transform.localPosition.z);
		}
		StartCoroutine(moveUfo());

		// Waves 1 to 5 move the truck; wave 6 leaves it where wave 5 put it.
		if (wave < 6) {
			StartCoroutine(moveTruck());
		}
	}
	
	protected override void SetScore()
	{
		if (!hasFailed)
		{
			// Seconds are truncated to hundredths, turned into milliseconds and averaged over
			// seven waves, e.g. a 2.345 s total gives 2.34, 2340 and then 334.
			gameUtil.gameScore = (int)((((totalTimeSpent/randomInt)-(float)((totalTimeSpent/randomInt) % 0.01))*1000) / maxWaveCount);
			gameUtil.checkScoreHackForTimer2((int)gameUtil.gameScore, totalTimeSpent, randomInt, maxWaveCount);
		}
		else
		{
			// Any failed wave gives the fixed score 9999.
			gameUtil.gameScore = 9999;
		}
	}

	private IEnumerator Failed()
	{
		// hasFailed is already set by BtnClicked, so the SetScore call here stores 9999.
		FailGame();
		isPlaying = false;
		SetScore();
		yield return new WaitForSeconds(0.5f);
		dialogOut.gameObject.SetActive(true);
	}

	/// <summary>
	/// Rewinds the position, rotation and transform tweens on every object tagged "tween".
	/// </summary>
	private void resetAllTween() {
		GameObject[] hbs = GameObject.FindGameObjectsWithTag("tween");

		foreach(GameObject obj in hbs) {
			// Get TweenPosition Component
			TweenPosition tp = obj.GetComponent<TweenPosition>();
			if(tp)
				tp.Reset();
			
			TweenRotation tr = obj.GetComponent<TweenRotation>();
			if(tr)
				tr.Reset();
			
			TweenTransform tt = obj.GetComponent<TweenTransform>();
			if(tt)
				tt.Reset();
		}
	}
	
	
	/// <summary>
	/// Disables those tweens instead, leaving each object where the tween left it.
	/// </summary>
	private void stopAllTween() {
		GameObject[] hbs = GameObject.FindGameObjectsWithTag("tween");

		foreach(GameObject obj in hbs) {
			// Get TweenPosition Component
			TweenPosition tp = obj.GetComponent<TweenPosition>();
			if(tp)
				tp.enabled = false;
			
			TweenRotation tr = obj.GetComponent<TweenRotation>();
			if(tr)
				tr.enabled = false;
			
			TweenTransform tt = obj.GetComponent<TweenTransform>();
			if(tt)
				tt.enabled = false;
		}
	}
}
