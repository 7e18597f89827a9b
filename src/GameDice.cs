/*
 * Runs a three-dice game where the player must press the button of the die showing the highest
 * number. StartGame and NewWaveAfterShowingScore call rollAllDice, which draws distinct numbers by
 * difficulty tier, shuffles them, sets each die's landing face and rolls it. As each die lands it
 * calls updateDiceFace, which repaints a face when the number differs from the physical one and
 * starts the millisecond timer that also opens input. BtnClicked passes the press to checkAns. A
 * correct answer moves on to the next of twelve waves or ends the game. A wrong answer shows a
 * cross and blocks input for 0.4 s while the timer keeps running.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class GameDice : GameBase {
	
	int wave;
	
	bool isCountingTime;
	
	float totalTimeSpent;
	float waveTimeSpent;
	
	bool hasFailed;
	
	public Material[] dice_Material;    //one set for all dice
	public Material[] dice_Face;        // resized faces of one dice
	public DC_dice[] dice;
	public GameObject[] dice_projector;
	private int[] currentFace;
	public AudioClip audioRoll;

	public GameObject[] ImgCross;
	public AudioClip audioFail;

	int randomInt;

	int maxWaveCount = 12;


	int easyWave = 3;
	int normalWave = 6;
	int hardWave = 9;
	
	
	
	#region Initialisation

	protected override void Start () {
		base.Start ();
		// currentFace holds one number per die, parallel to dice, and is what the player judges
		// and what checkAns compares.
		currentFace = new int[dice.Length];
		
		RestartGame();
	}
	
	protected override void StartGame () {
		isCountingTime = false;
		isPlaying = true;
		
		for (int i = 0; i < dice.Length; i++) {
			dice[i].gameObject.SetActive(true);
			dice_projector[i].SetActive(true);
		}
		
		StartCoroutine(rollAllDice());
	}
	#endregion Initialisation

	#region Update

	void Update () {
		if (isCountingTime) {
			// The timer counts milliseconds multiplied by randomInt. It is capped so the
			// four-digit label never exceeds 9999.
			waveTimeSpent += Time.deltaTime * 1000 * randomInt;
			
			lblTimer1.text = string.Format("{0:D4}", (int) (waveTimeSpent / randomInt));
			
			if (waveTimeSpent >= 9999 * randomInt) {
				waveTimeSpent = 9999 * randomInt;
				lblTimer1.text = string.Format("{0:D4}", (int) (waveTimeSpent / randomInt));
			}
		}
	}
	
	#endregion Update
	
	#region Game Control
	/// <summary>
	/// Waves 0 to 2 draw all three numbers from 1..6. Waves 3 to 5 draw two from 1..6 and one from
	/// 7..15. Waves 6 to 8 draw one from 1..6 and two from 7..15. Later waves draw all three from
	/// 7..15. The loops redraw until the three numbers are distinct, and the +1 is needed because
	/// the int Range excludes its maximum.
	/// </summary>
	IEnumerator rollAllDice(){
		int normalRange = 6;
		int hardRange = 15;
		
		
		if (wave < easyWave) {
			currentFace[0] = UnityEngine.Random.Range(1, normalRange+1);
			currentFace[1] = UnityEngine.Random.Range(1, normalRange+1);
			currentFace[2] = UnityEngine.Random.Range(1, normalRange+1);
			
			while(currentFace[0] == currentFace[1]){
				currentFace[1] = UnityEngine.Random.Range(1, normalRange+1);
			}
			
			while(currentFace[1] == currentFace[2] || currentFace[0] == currentFace[2]){
				currentFace[2] = UnityEngine.Random.Range(1, normalRange+1);
			}
			
			// Shuffling moves the number drawn from the higher range onto a random die instead of
			// always the third.
			ShuffleArray(currentFace);
			
			for(int i = 0; i < dice.Length; i++){
				dice[i].finalFace = currentFace[i];	
				dice[i].roll();
			}
		} else if (wave < normalWave){
			//change difficulty
			currentFace[0] = UnityEngine.Random.Range(1, normalRange+1);
			currentFace[1] = UnityEngine.Random.Range(1, normalRange+1);
			currentFace[2] = UnityEngine.Random.Range(normalRange+1, hardRange+1);
			
			while(currentFace[0] == currentFace[1]){
				currentFace[1] = UnityEngine.Random.Range(1, normalRange+1);
			}
			
			while(currentFace[1] == currentFace[2] || currentFace[0] == currentFace[2]){
				currentFace[2] = UnityEngine.Random.Range(normalRange+1, hardRange+1);
			}
			
			ShuffleArray(currentFace);
			
			for(int i = 0; i < dice.Length; i++){
				// finalFace is the physical face the die settles on. When a number is not copied
				// into it, a random face from 1..6 is used, and updateDiceFace later repaints that
				// face with the wanted number.
				if ( currentFace[i] < normalRange){
					dice[i].finalFace = currentFace[i];	
				} else {
					dice[i].finalFace = UnityEngine.Random.Range(1,normalRange+1);
				}	
				dice[i].roll();
			}
			
		} else if ( wave < hardWave){
			currentFace[0] = UnityEngine.Random.Range(1, normalRange+1);
			currentFace[1] = UnityEngine.Random.Range(normalRange+1, hardRange+1);
			currentFace[2] = UnityEngine.Random.Range(normalRange+1, hardRange+1);
			
			while(currentFace[0] == currentFace[1]){
				currentFace[1] = UnityEngine.Random.Range(normalRange+1, normalRange+1);
			}
			
			while(currentFace[1] == currentFace[2] || currentFace[0] == currentFace[2]){
				currentFace[2] = UnityEngine.Random.Range(normalRange+1, hardRange+1);
			}
			
			ShuffleArray(currentFace);
			
			for(int i = 0; i < dice.Length; i++){
				if ( currentFace[i] < normalRange){
					dice[i].finalFace = currentFace[i];	
				} else {
					dice[i].finalFace = UnityEngine.Random.Range(1,normalRange+1);
				}	
				dice[i].roll();
			}
		} else {
			// too hard for human
			currentFace[0] = UnityEngine.Random.Range(normalRange+1,hardRange+1);
			currentFace[1] = UnityEngine.Random.Range(normalRange+1,hardRange+1);
			currentFace[2] = UnityEngine.Random.Range(normalRange+1,hardRange+1);
			
			while(currentFace[0] == currentFace[1]){
				currentFace[1] = UnityEngine.Random.Range(normalRange+1,hardRange+1);
			}
			
			while(currentFace[1] == currentFace[2] || currentFace[0] == currentFace[2]){
				currentFace[2] = UnityEngine.Random.Range(normalRange+1,hardRange+1);
			}
			
			ShuffleArray(currentFace);
			
			for(int i = 0; i < dice.Length; i++){
				dice[i].finalFace = UnityEngine.Random.Range(1,normalRange+1);
				dice[i].roll();
			}
		}
		
		yield return new WaitForSeconds(0.01f);
		AudioUtil.GetInstance().PlaySoundEffect(audioRoll);
        yield return new WaitForSeconds(0.01f);
		AudioUtil.GetInstance().PlaySoundEffect(audioRoll);
        yield return new WaitForSeconds(0.01f);
		AudioUtil.GetInstance().PlaySoundEffect(audioRoll);
	}
	
	/// <summary>
	/// Called by each DC_dice when it lands, with that die's index.
	/// </summary>
	public void updateDiceFace(int num){
		Material[] materials;
		// Due to 3Ds Max 3D model issue, the face index need to re-arrange.
		resetDiceFace(num);
		if(dice[num].finalFace != currentFace[num]){
			int index =0;
			// Maps the physical face to its material slot on the model. For example, finalFace 4
			// with currentFace 11 puts dice_Face[10] into slot 5.
			switch (dice[num].finalFace){
			case 1:
				index = 0;
				break;
			case 2:
				index = 2;
				break;
			case 3:
				index = 3;
				break;
			case 4:
				index = 5;
				break;
			case 5:
				index = 4;
				break;
			case 6:
				index = 1;
				break;
			default:
				index = 0;
				break;
			}
			materials = dice[num].gameObject.GetComponent<Renderer>().materials;
			materials[index] = dice_Face[currentFace[num]-1];
			dice[num].gameObject.GetComponent<Renderer>().materials = materials;
		}
		// The timer starts, and buttons begin to work, as soon as the first die lands.
		isCountingTime = true;
	}
	
	
	private void resetDiceFace(int num){
		dice[num].gameObject.GetComponent<Renderer>().materials = dice_Material;
	}
	
	private void checkAns(int num){
		// The three numbers are distinct, so only the die holding the maximum passes this test.
		if(currentFace[num] >= currentFace[0] && currentFace[num] >= currentFace[1] && currentFace[num] >= currentFace[2] ){
			
			isCountingTime = false;
			totalTimeSpent += waveTimeSpent;
			// Waves 0 to 10 lead to another wave; a correct answer in wave 11 ends the game.
			if (wave < maxWaveCount-1) {
				StartCoroutine(NewWave(false,false));
				isPlaying = false;
			} else {
				
				EndGame(false);      
				isPlaying = false;
			}
		} else {
			StartCoroutine(showFail(num));
		}
	}
	
	IEnumerator showFail(int num){
		
		AudioUtil.GetInstance().PlaySoundEffect(audioFail);
		
		// hasFailed makes BtnClicked ignore presses until the cross hides. isCountingTime stays
		// true, so the time penalty keeps running.
		hasFailed = true;
		ImgCross[num].SetActive(true);
		
		Vector3 oriScale = ImgCross[num].gameObject.transform.localScale;
		ImgCross[num].gameObject.transform.localScale = new Vector3(oriScale.x * 0.8f, oriScale.y * 0.8f, 1f);
		
		TweenParms parms = new TweenParms();
		parms.Prop("localScale", new Vector3(oriScale.x * 1.2f, oriScale.y * 1.2f, 1f)).Ease(EaseType.Linear);
		
		HOTween.To(ImgCross[num].gameObject.transform, 0.2f, parms);
		
		parms = new TweenParms();
		// The shrink back to the original scale starts 0.1 s into the 0.2 s grow tween, so the two
		// tweens overlap.
		parms.Prop("localScale", new Vector3(oriScale.x, oriScale.y, 1f)).Ease(EaseType.Linear).Delay(0.1f);
		
		HOTween.To(ImgCross[num].gameObject.transform, 0.2f, parms);
		
		
		yield return new WaitForSeconds(0.4f);
		ImgCross[num].SetActive(false);
		
		hasFailed = false;
	}
	
	#endregion Game Control
	
	#region Game Input

	void BtnRedClicked () {
		BtnClicked(0);
	}
	
	void BtnGreenClicked () {
		BtnClicked(1);
	}
	
	void BtnBlueClicked () {
		BtnClicked(2);
	}
	
	void BtnClicked (int num) {
		if (isCountingTime && !hasFailed) {
			checkAns(num);
		}
	}

	void BtnRedReleased () {
		BtnReleased(0);
	}

	void BtnGreenReleased () {
		BtnReleased(1);
	}

	void BtnBlueReleased () {
		BtnReleased(2);
	}
	
	void BtnReleased (int num) {
		if (isCountingTime) {

		}
	}
	#endregion Game Input
	
	#region Cleaning Up

	public override void BtnReplayClicked () {
		if (isPlaying || dialogOut.gameObject.activeSelf) {
			base.BtnReplayClicked();
		}
	}
	
	public override void RestartGame () {
		// Coroutines are stopped first, so a pending rollAllDice or showFail cannot change state
		// after the reset.
		StopAllCoroutines();
		
		base.RestartGame();
		destroyClone();
		
		randomInt = UnityEngine.Random.Range(1, 9999);
		
		hasFailed = false;
		isPlaying = false;
		isCountingTime = false;
		totalTimeSpent = 0f;
		waveTimeSpent = 0f * randomInt;
		wave = 0;
		
		lblTimer1.text = string.Format("{0:D4}", (int) (waveTimeSpent / randomInt));
		
		// Clean Dice
		for (int i = 0; i < dice.Length; i++) {
			dice[i].Reset();
			dice[i].gameObject.SetActive(false);
			dice_projector[i].SetActive(false);
			resetDiceFace(i);
			ImgCross[i].SetActive(false);
		}
	}
	
	#endregion
	
	#region Calculate Wave Score
	protected override int CalculateWaveScore () {
		int numStar = 0;
		// The thresholds are in milliseconds: under 800 ms scores 1, under 1100 ms scores 2, and
		// anything slower scores 0.
		if (waveTimeSpent < 800f * randomInt) {
			numStar = 1;
		}else if (waveTimeSpent < 1100f * randomInt) {
			numStar = 2;
		}
		
		return numStar;
	}
	
	protected override void NewWaveAfterShowingScore () {       //procedures after new wave
		
		isPlaying = true;
		wave++;

		isCountingTime = false;
		waveTimeSpent = 0f * randomInt;
		lblTimer1.text = string.Format("{0:D4}", (int) (waveTimeSpent / randomInt));
		
		hasFailed = false;
		
		for(int i = 0; i < dice.Length; i++) {
			// Mass rises by 0.1 each wave while below 2, for example from 0.8 to 1.9 by the last
			// wave. This speeds up DC_dice spin and lessens the effect of the roll force.
			if (dice[i].gameObject.GetComponent<Rigidbody>().mass < 2) {
				dice[i].gameObject.GetComponent<Rigidbody>().mass += 0.1f;
			}

		}

		StartCoroutine(rollAllDice());
	}
	#endregion

	#region Timer
	protected override void SetScore () {
		// The score is the average milliseconds per wave: a total of 9600 ms over twelve waves
		// gives 800.
		gameUtil.gameScore = (int) (totalTimeSpent / randomInt / maxWaveCount);

		gameUtil.checkScoreHackForTimer2ms((int)gameUtil.gameScore, totalTimeSpent, randomInt, maxWaveCount);
	}
	#endregion
	
	#region Game Over, Level Completed
	
	/// <summary>
	/// The end dialog appears 0.5 s after failing. The final StopAllCoroutines also stops any other
	/// coroutine still running on this component.
	/// </summary>
	IEnumerator Failed () {
		FailGame();
		isPlaying = false;
		SetScore();
		yield return new WaitForSeconds(0.5f);
		dialogOut.gameObject.SetActive(true);
		
		StopAllCoroutines();
	}
	#endregion

	#region Tween reset
	/*
	* Function to reset all tween (back to initial transform)
	* Solution from http://answers.unity3d.com/questions/616440/reset-to-initial-transform-with-tween-position.html
	* 
	*/
	void resetAllTween() {
		// Acts only on objects tagged "tween", resetting any TweenPosition, TweenRotation or
		// TweenTransform found on them.
		GameObject[] go = GameObject.FindGameObjectsWithTag("tween");
		foreach(GameObject obj in go)
		{
			TweenPosition tween = obj.GetComponent<TweenPosition>();
			
			if(tween)
			{
				tween.Reset();
			}
			
			TweenRotation tween2 = obj.GetComponent<TweenRotation>();
			
			if(tween2)
			{
				tween2.Reset();
			}
			
			TweenTransform tween3 = obj.GetComponent<TweenTransform>();
			
			if(tween3)
			{
				tween3.Reset();
			}
		}
	}

	void stopAllTween() {
		GameObject[] go = GameObject.FindGameObjectsWithTag("tween");
		foreach(GameObject obj in go)
		{
			TweenPosition tween = obj.GetComponent<TweenPosition>();
			
			if(tween)
			{
				tween.enabled = false;
			}
			
			TweenRotation tween2 = obj.GetComponent<TweenRotation>();
			
			if(tween2)
			{
				tween2.enabled = false;
			}
			
			TweenTransform tween3 = obj.GetComponent<TweenTransform>();
			
			if(tween3)
			{
				tween3.enabled = false;
			}
		}
	}
	#endregion

	void destroyClone() {
		// Every object tagged "clone" is destroyed on restart.
		GameObject[] go = GameObject.FindGameObjectsWithTag("clone");
		foreach(GameObject obj in go)
		{
			Destroy(obj);
		}
	}
	
	private void ShuffleArray(int[] array) {
		// Forward Fisher-Yates shuffle: the int Range excludes its maximum, so r lies in
		// i..Length-1 and each slot swaps with itself or a later one.
		for (int i = 0; i < array.Length; i++) {
			int tmp = array[i];
			int r = UnityEngine.Random.Range(i, array.Length);
			array[i] = array[r];
			array[r] = tmp;
		}
	}
}
