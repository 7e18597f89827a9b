/*
 * Runs a shake-to-charge minigame over 8 seconds. checkVibration counts sudden changes in
 * acceleration, and countingPercentage turns shakes per second into a target charge from 0 to 100.
 * Update eases the displayed charge toward that target and scales the battery sprites to match.
 * Side coroutines refresh the label and replay a charge sound. Time and charge are stored
 * multiplied by randomInt and divided back when read, and the score is the whole-number charge
 * when time runs out.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameBattery : GameBase
{
	private int wave = 0 ;
	bool isCountingTime = false;
	float waveTimeSpent = 0;

	public AudioClip audioCharge;
	public AudioClip audioChargeMax;
	bool isPlayedChargeSound = false;
	bool isPlayedChargeMax = false;

	public GameObject batteryBody;
	public GameObject batteryLight;
	public UISprite batteryShadow;

	bool isEndGame = false;
	
	public GameObject objPercentage;
	public UILabel lblPercentage;

	/// <summary>
	/// Charge percent times randomInt.
	/// </summary>
	private float percentage = 0;
	/// <summary>
	/// Whole-number goal, 0–100, that percentage moves toward.
	/// </summary>
	private float targetPercent = 0;

	private Vector3 oldDir = Vector3.zero;
	private Vector3 dir = Vector3.zero;
	/// <summary>
	/// Number of jolts detected since the restart.
	/// </summary>
	private int shakeAmount = 0;

	int randomInt;

	/// <summary>
	/// Round length in seconds. The timer counts down from this value.
	/// </summary>
	private float maxTime = 8.0f;
	
	protected override void Start ()
	{
		base.Start();
		RestartGame();
	}
	
	protected override void StartGame()
	{
		isCountingTime = true;
		isPlaying = true;
		StartCoroutine(checkVibration());
		StartCoroutine(releasedBattery());
		StartCoroutine(displayPercentage());
	}

	void Update () {
		if(isCountingTime){
			waveTimeSpent += (Time.deltaTime * randomInt);
			
			if(waveTimeSpent < maxTime * randomInt)
			{
				// Shows the time remaining, not the time elapsed.
				UpdateTimer(lblTimer1,lblTimer2,maxTime -waveTimeSpent/randomInt);
			}else{
				waveTimeSpent = maxTime * randomInt;
				UpdateTimer(lblTimer1,lblTimer2,maxTime - waveTimeSpent/randomInt);
				if(!isEndGame){
					isEndGame = true;
					isCountingTime = false;
					isPlaying = false;
					EndGame(true);
				}
			}
			countingPercentage();
			

			if((int)(percentage/randomInt) != targetPercent){
				if(percentage/randomInt < targetPercent){
					// The rate is 5 × elapsed seconds percent per second. At 2 s it moves 10 %/s,
					// and at 6 s it moves 30 %/s, so late changes show faster.
					percentage += (Time.deltaTime * (5f * (waveTimeSpent/randomInt))) *randomInt;
				}else{
					percentage -= (Time.deltaTime * (5f * (waveTimeSpent/randomInt))) *randomInt;
				}

			}else{
				// Snaps to the exact target once the whole part matches, which stops oscillation
				// around it.
				percentage = targetPercent*randomInt;
			}

			// Charge of 0–100 % maps the marker to y 0..522, the body to height 124..710 and the
			// light to 100..600. The shadow fades in from alpha 0.2 to 1.
			float positionY = Mathf.Lerp(0,522,(percentage/randomInt)*0.01f);
			objPercentage.transform.localPosition = new Vector3(objPercentage.transform.localPosition.x,
			                                                    positionY,
			                                                    objPercentage.transform.localPosition.z);

			
			float batterySize = Mathf.Lerp(124,710,(percentage/randomInt)*0.01f);
			batteryBody.transform.localScale = new Vector3(345,batterySize,1);
			
			float lightSize = Mathf.Lerp(100,600,(percentage/randomInt)*0.01f);
			batteryLight.transform.localScale = new Vector3(344,lightSize,1);
			
			batteryShadow.alpha = Mathf.Lerp(0.2f,1f,(percentage/randomInt)*0.01f);
		}
	}

	/// <summary>
	/// Reads acceleration twice, 0.01 s apart, with remapped axes. A change in the component sum
	/// beyond ±0.2 counts as one shake. It restarts itself forever, sampling only while the round
	/// runs.
	/// </summary>
	protected virtual IEnumerator checkVibration(){
		if(isCountingTime && !isEndGame){
			oldDir.z = Input.acceleration.x;
			oldDir.x = -Input.acceleration.y;
			oldDir.y = Input.acceleration.z;
			if (oldDir.sqrMagnitude > 1)
				oldDir.Normalize();
		}
		yield return new WaitForSeconds(0.01f);
		if(isCountingTime && !isEndGame){
			dir.z = Input.acceleration.x;
			dir.x = -Input.acceleration.y;
			dir.y = Input.acceleration.z;
			
			//To ensure we don’t exceed our device's max sensitivty we normalize the Vector3 dir.
			if (dir.sqrMagnitude > 1)
				dir.Normalize();
			
			if((dir.z+dir.x+dir.y) - (oldDir.z+oldDir.x+oldDir.y) > 0.2f || (dir.z+dir.x+dir.y) - (oldDir.z+oldDir.x+oldDir.y) < -0.2f){
				shakeAmount++;
			}
		}
		StartCoroutine(checkVibration());
	}

		
	private void countingPercentage()
	{
		// Before the first shake the target stays 0, and no division by elapsed time happens.
		if(shakeAmount > 0)
		{
			// Shakes per second scaled so that 45 per second is 100 %. For example, 90 shakes in 4
			// s is 22.5/s, giving 50. The next line floors it.
			targetPercent = Mathf.Clamp((shakeAmount/(waveTimeSpent/randomInt)) * 100/45,0,100);
			targetPercent = targetPercent - targetPercent % 1;
		}
	}
	
	/// <summary>
	/// Refreshes the label every 0.05 s and stops for good once the round ends.
	/// </summary>
	IEnumerator displayPercentage()
	{
		if(isCountingTime && !isEndGame){
			lblPercentage.text = Mathf.FloorToInt(percentage/randomInt).ToString();
			yield return new WaitForSeconds(0.05f);
			StartCoroutine(displayPercentage());
		}
	}

	/// <summary>
	/// Every 0.2 s, while any charge is showing, requests the charge sound.
	/// </summary>
	protected virtual IEnumerator releasedBattery()
	{
		if(isCountingTime && !isEndGame && percentage/randomInt > 0){
			StartCoroutine(playChargeMax());
		}
		yield return new WaitForSeconds(0.2f);
		if(isCountingTime && !isEndGame){
			StartCoroutine(releasedBattery());
		}
	}
	
	IEnumerator playChargeMax()
	{
		// The flag lets the clip start at most once per 1.2 s, however often it is requested.
		if(!isPlayedChargeMax)
		{
			AudioUtil.GetInstance().PlaySoundEffect(audioChargeMax);
			isPlayedChargeMax = true;
			yield return new WaitForSeconds(1.2f);
			isPlayedChargeMax = false;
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
	
	void BtnClicked(int num)
	{
		if(isCountingTime)
		{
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
	
	void BtnReleased(int num)
	{
		if(isCountingTime)
		{
		}
	}

	public override void BtnReplayClicked()
	{
		if(isPlaying || dialogOut.gameObject.activeSelf)
			base.BtnReplayClicked();
	}
	
	public override void RestartGame()
	{
		// Ends every loop started in StartGame so that a replay does not run duplicates.
		StopAllCoroutines();

		base.RestartGame();
		
		isPlaying = false;
		isCountingTime = false;
		// Exclusive upper bound: 1..9998, never zero.
		randomInt = UnityEngine.Random.Range(1,9999);
		waveTimeSpent = 0 * randomInt;
		wave = 0;
		UpdateTimer(lblTimer1,lblTimer2,maxTime);
		isEndGame = false;
		
		percentage = 0 * randomInt;
		lblPercentage.text = Mathf.FloorToInt(percentage).ToString();
		shakeAmount = 0;
		isPlayedChargeSound = false;
		isPlayedChargeMax = false;

		float batterySize = Mathf.Lerp(124,610,(percentage/randomInt)*0.01f);
		batteryBody.transform.localScale = new Vector3(345,batterySize,1);
		
		float lightSize = Mathf.Lerp(100,600,(percentage/randomInt)*0.01f);
		batteryLight.transform.localScale = new Vector3(344,lightSize,1);
		
		batteryShadow.alpha = Mathf.Lerp(0.2f,1f,(percentage/randomInt)*0.01f);
	}
	
	protected override int CalculateWaveScore()
	{			
		int stars = 0;
		// Under 1 s gives 1 star, under 3 s gives 2, and anything longer gives 0.
		if(waveTimeSpent < 1f  * randomInt)
		{
			stars = 1;
		}
		else if(waveTimeSpent < 3f  * randomInt)
		{
			stars = 2;
		}
		
		return stars;
	}
	
	protected override void NewWaveAfterShowingScore()
	{
		isPlaying = true;
		wave++;
		isCountingTime = false;
		waveTimeSpent = 0 * randomInt;
		UpdateTimer(lblTimer1,lblTimer2,waveTimeSpent/randomInt);
	}

	protected override void SetScore()
	{
		// The cast binds to percentage before the integer division, so the score is the floored
		// whole percent. For example, 73.6·r gives 73.
		gameUtil.gameScore = (int) percentage/randomInt;
		gameUtil.checkScoreHackForPoint((int)gameUtil.gameScore,(int)percentage,randomInt);
	}

	IEnumerator Failed()
	{
		isPlaying = false;
		SetScore();
		yield return new WaitForSeconds(0.5f);
		dialogOut.gameObject.SetActive(true);
	}	

	private void resetAllTween()
	{
		GameObject[] objArr;
		// FindGameObjectsWithTag returns only active objects. Each tween component found on them
		// is reset, and absent ones are skipped.
		objArr = GameObject.FindGameObjectsWithTag("tween");
		foreach (GameObject obj in objArr) {
			TweenPosition tp = obj.GetComponent<TweenPosition>();
			if(tp){
				tp.Reset();
			}
			TweenRotation tr = obj.GetComponent<TweenRotation>();
			if(tr){
				tr.Reset();
			}
			TweenTransform t = obj.GetComponent<TweenTransform>();
			if(t){
				t.Reset();
			}
		}
	}

	private void stopAllTween()
	{
		GameObject[] objArr;
		objArr = GameObject.FindGameObjectsWithTag("tween");
		foreach (GameObject obj in objArr) {
			TweenPosition tp = obj.GetComponent<TweenPosition>();
			if(tp){
				tp.enabled =false;
			}
			TweenRotation tr = obj.GetComponent<TweenRotation>();
			if(tr){
				tr.enabled =false;
			}
			TweenTransform t = obj.GetComponent<TweenTransform>();
			if(t){
				t.enabled =false;
			}
		}
	}

	private void destroyClone()
	{
		GameObject[] objArr;
		objArr = GameObject.FindGameObjectsWithTag("clone");
		foreach (GameObject obj in objArr) {
			UnityEngine.Object.Destroy(obj);	
		}
	}

}
