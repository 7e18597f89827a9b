/*
 * Runs a memory game in which a growing sequence of random piano keys is played back and must then
 * be repeated. RestartGame fills the whole note sequence once. StartGame and
 * NewWaveAfterShowingScore start playback, and buildPianoSound plays the first `wave` notes before
 * opening input. Key presses go through BtnClicked to pressPiano, which either advances through
 * the sequence, schedules the next wave, or ends the game on a wrong key. The score and wave timer
 * are kept multiplied by `randomInt` and divided back whenever they are shown or stored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePiano : GameBase {

	/// <summary>
	/// Number of notes in the current sequence; RestartGame sets it to 3, and each
	/// NewWaveAfterShowingScore adds one.
	/// </summary>
	int wave = 0;
	
	bool isCountingTime = false;
	
	float totalTimeSpent = 0;
	float waveTimeSpent = 0;
	bool hasFailed = false;
	
	
	/// <summary>
	/// Held as completed waves times randomInt; for example, with randomInt 250, two completed
	/// waves give 500, and the label shows 500 / 250 formatted as "002".
	/// </summary>
	int score = 0;
	
	int maxWaveCount = 100;
	
	public AudioClip[] audioPiano;
	/// <summary>
	/// One random key index per possible note. Wave n plays and expects only the first n entries,
	/// so each wave repeats the previous sequence and appends one note.
	/// </summary>
	int[] pianoStep;
	/// <summary>
	/// Shared by playback and input checking. Playback walks it up to `wave` and then resets it to
	/// 0 just before input is enabled.
	/// </summary>
	int currentStep;
	int keyAmount;
	
	public TweenColor[] BtnTween;
	
	int randomInt;
	
	protected override void Start(){
		
		base.Start();
		
		pianoStep = new int[maxWaveCount];
		keyAmount = BtnTween.Length;
		
		RestartGame();
	}
	
	protected override void StartGame () {
		isPlaying = true;
		StartCoroutine(waitTimeForBuildPianoSound(0.5f));
	}
	
	void Update() {
		
		if (isCountingTime) {
			// The timer advances at randomInt times real time, so CalculateWaveScore must scale
			// its second-based thresholds by the same factor.
			waveTimeSpent += Time.deltaTime * randomInt;
		}
		
	}
	
	IEnumerator waitTimeForBuildPianoSound(float t) {
		yield return (new WaitForSeconds(t));
		StartCoroutine(buildPianoSound());
	}
	
	IEnumerator waitTimeForNextWave(float t) {
		yield return new WaitForSeconds(t);
		lblTimer1.text = string.Format("{0:D3}", score / randomInt);
		// Waves continue while `wave` is below 99; once the last wave is completed, the game ends
		// instead.
		if (wave < maxWaveCount -1) {
			StartCoroutine(NewWave(false,false));
			isPlaying = false;
		} else {
			EndGame(false);
			isPlaying = false;
		}
	}
	
	/// <summary>
	/// Plays one note, waits for that key's tween duration, then starts itself again for the next
	/// note. When all `wave` notes are done, it opens input by setting isCountingTime.
	/// </summary>
	IEnumerator buildPianoSound() {
		if (currentStep < wave) {
			
			BtnTween[pianoStep[currentStep]].Reset();
			BtnTween[pianoStep[currentStep]].enabled = true;
			playSound(pianoStep[currentStep]);
			yield return new WaitForSeconds(BtnTween[pianoStep[currentStep]].duration);
			currentStep++;
			StartCoroutine(buildPianoSound());
			
		} else {
			
			currentStep = 0;
			isCountingTime = true;
			
		}
	}
	
	void playSound(int num) {
		AudioUtil.GetInstance().PlaySoundEffect(audioPiano[num]);
	}
	
	void pressPiano(int num) {
		playSound(num);
		BtnTween[num].Reset();
		BtnTween[num].enabled = true;
		
		// The press is compared with the expected note at currentStep. Any mismatch ends the game
		// at once.
		if (pianoStep[currentStep] == num) {
			
			if (currentStep < wave) {
				currentStep++;
				// The wave is complete when the last expected note matches. Turning isCountingTime
				// off stops the timer and ignores further presses until the next playback
				// finishes.
				if (currentStep == wave) {	
					score += 1 * randomInt;
					isCountingTime = false;
					totalTimeSpent += waveTimeSpent;
					StartCoroutine(waitTimeForNextWave(0.5f));
				} 
			}
		} else {
			
			
			isCountingTime = false;
			EndGame(true);
			isPlaying = false;
		}
		
	}
	
	void BtnPianoKey0Clicked() {
		BtnClicked(0);
	}
	
	void BtnPianoKey1Clicked() {
		BtnClicked(1);
	}
	
	void BtnPianoKey2Clicked() {
		BtnClicked(2);
	}
	
	void BtnPianoKey3Clicked() {
		BtnClicked(3);
	}
	
	void BtnPianoKey4Clicked() {
		BtnClicked(4);
	}
	
	void BtnPianoKey5Clicked() {
		BtnClicked(5);
	}
	
	void BtnPianoKey6Clicked() {
		BtnClicked(6);
	}
	
	void BtnRedClicked() {
		BtnClicked(0);
	}

	void BtnGreenClicked() {
		BtnClicked(1);
	}

	void BtnBlueClicked() {
		BtnClicked(2);
	}
	
	void BtnClicked(int num) {
		// Presses during playback or between waves are ignored because isCountingTime is false
		// then.
		if (isCountingTime) {
			pressPiano(num);
		}
	}
	
	void BtnRedReleased() {
		BtnReleased(0);
	}
	
	void BtnGreenReleased() {
		BtnReleased(1);
	}
	
	void BtnBlueReleased() {
		BtnReleased(2);
	}
	
	void BtnReleased(int num) {
		if (isCountingTime) {
			
		}
	}
	
	public override void BtnReplayClicked() {
		if(isPlaying || dialogOut.gameObject.activeSelf)
			base.BtnReplayClicked();
	}
	
	public override void RestartGame () {
		
		// Pending playback or next-wave coroutines are stopped first so they cannot act on the
		// freshly reset state.
		StopAllCoroutines();
		
		base.RestartGame();
		destroyClone();
		// The integer overload excludes the upper bound, so randomInt lies in 1..9998 and is never
		// zero for the divisions by it.
		randomInt = Random.Range(1, 9999);
		isPlaying = false;
		isCountingTime = false;
		totalTimeSpent = 0;
		waveTimeSpent = 0;
		wave = 3;
		score = 0 * randomInt;
		lblTimer1.text = string.Format("{0:D3}", score);
		currentStep = 0;
		// Each entry is a key index from 0 to keyAmount-1, matching the BtnTween and audioPiano
		// indices.
		for (int i = 0; i < pianoStep.Length; i++) {
			pianoStep[i] = Random.Range(0,keyAmount);
		}
		
		for (int i = 0; i < BtnTween.Length; i++) {
			BtnTween[i].duration = 0.5f;
		}
	}
	
	protected override int CalculateWaveScore () {
		int rating = 0;
	
		// Both sides carry the randomInt factor. For example, 2 real seconds gives 2*randomInt,
		// which fails the first test, passes the second and gives rating 2; 3 or more seconds
		// gives 0.
		if (waveTimeSpent < 1f * randomInt) {
			rating = 1;
		} else if (waveTimeSpent < 3f * randomInt) {
			rating = 2;
		}
		
		return rating;
	}
	
	protected override void NewWaveAfterShowingScore () {
		isPlaying = true;
		wave++;
		isCountingTime = false;
		waveTimeSpent = 0;
		hasFailed = false;
		currentStep = 0;
		
		// Playback speeds up by 0.02 s per note each wave, starting from 0.5 s (0.48, then 0.46,
		// and so on), and stops shrinking once the duration is no longer above 0.1 s.
		if (BtnTween[0].duration > 0.1f) {
			for (int i = 0; i < BtnTween.Length; i++) {
				BtnTween[i].duration -= 0.02f;
			}
		}
		
		StartCoroutine(waitTimeForBuildPianoSound(0.5f));
	}
	
	protected override void SetScore ()
	{
		// Stores the unscaled score, and passes both the scaled and unscaled values along with
		// randomInt for checking.
		gameUtil.gameScore = score/randomInt;
		gameUtil.checkScoreHackForPoint((int)gameUtil.gameScore, score , randomInt);
	}
	
	/// <summary>
	/// Stores the score, then shows the result dialog half a second later. Coroutines are stopped
	/// only after the dialog is shown, because stopping them earlier would cancel this one.
	/// </summary>
	IEnumerator Failed () {
		FailGame();
		isPlaying = false;
		SetScore();
		yield return (new WaitForSeconds(0.5f));
		dialogOut.gameObject.SetActive(true);
		StopAllCoroutines ();
	}
	
	
	void resetAllTween() {
		GameObject[] go = GameObject.FindGameObjectsWithTag("tween");
		TweenPosition tweenP;
		TweenRotation tweenR;
		foreach (GameObject temp in go) {
			
			tweenP = temp.GetComponent<TweenPosition>();
			if (tweenP)
				tweenP.Reset();
			
			tweenR = temp.GetComponent<TweenRotation>();
			if (tweenR)
				tweenR.Reset();
			
			TweenTransform tweenT = temp.GetComponent<TweenTransform>();
			if(tweenT)
			{
				tweenT.Reset();
			}
		}
	}
	
	void stopAllTween() {
		GameObject[] go = GameObject.FindGameObjectsWithTag("tween");
		TweenPosition tweenP;
		TweenRotation tweenR;
		foreach (GameObject temp in go) {
			
			tweenP = temp.GetComponent<TweenPosition>();
			if (tweenP)
				tweenP.enabled= false;
			
			tweenR = temp.GetComponent<TweenRotation>();
			if (tweenR)
				tweenR.enabled= false;

			TweenTransform tweenT = temp.GetComponent<TweenTransform>();
			if(tweenT)
			{
				tweenT.enabled = false;
			}
		}
	}
	
	void destroyClone() {
		GameObject[] go = GameObject.FindGameObjectsWithTag("clone");
		foreach (GameObject temp in go) {
			Destroy(temp);
		}
	}
	
	/// <summary>
	/// Swaps each position with a random position at or after it, so every element can end up
	/// anywhere.
	/// </summary>
	void ShuffleArray(int[] array) {
		for (int i = 0; i < array.Length; i++) {
			int tmp = array[i];
			int randomIndex = Random.Range(i,array.Length);
			array[i] = array[randomIndex];
			array[randomIndex] = tmp;
		}
	}
}
