/*
 * Runs one clock round: the short hand turns a full circle on a repeating tween, the long hand
 * follows at twelve times its angle, and a button press checks whether the long hand lies inside
 * the shaded arc between startAngles and endAngles. A hit moves to the next wave, with a faster
 * turn, or ends after the last wave. A miss shows a cross, pauses the timer and resumes the turn.
 * Angle errors and press counts feed the score.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class GameClock12 : GameBase 
{
	int maxWaveCount = 12;
	int wave;
	/// <summary>
	/// The wave timer runs only while this is set; showFail clears it for the cross animation.
	/// </summary>
	bool isCountingTime = false;
	float totalTimeSpent = 0;
	float waveTimeSpent;
	bool hasFailed = false;
	bool canPress = false;
	public GameObject ImgCross;
	public AudioClip audioFail;
	public GameObject ImgLongHand;
	public GameObject ImgShortHand;
	TweenParms parms;
	Quaternion rotation = Quaternion.identity;
	float rotateZ;
	int pressBtnTime;
	float totalAngles;
	/// <summary>
	/// Seconds for one full turn of the short hand before any wave speed-up.
	/// </summary>
	public float timeFor12Hours = 20;
	/// <summary>
	/// Multiplies the turn duration; it drops by 0.1 each wave and is held at no less than 0.3.
	/// </summary>
	float speedUp = 1;

	public UISprite SpriteClockArea;
	public float targetAngles;
	public float startAngles = 330;
	public float endAngles = 30;


	/// <summary>
	/// Set to 1–9998 on each restart; waveTimeSpent and pressBtnTime are stored multiplied by it
	/// and divided back when read.
	/// </summary>
	int randomInt;


	protected override void Start()
	{
		base.Start();

		// Rotates and fills the arc sprite to match the target range; for start 330 and end 30 it
		// is rotated by 30 and filled 60/360, and for start 10 and end 50 it is rotated by -10 and
		// filled 40/360.
		float angles = 0;
		if(startAngles > endAngles)
		{
			angles = 360 - startAngles;
		}
		else
		{
			angles = 0 - startAngles;
		}
		SpriteClockArea.transform.eulerAngles = new Vector3(0, 0, angles);

		SpriteClockArea.fillAmount = endAngles/360 + angles/360;
		RestartGame();
	}

	protected override void StartGame()
	{
		isCountingTime = true;
		isPlaying = true;
		StartCoroutine(rotate());
	}

	void Update()
	{
		if(isCountingTime)
		{
			waveTimeSpent += Time.deltaTime * randomInt;
			UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/randomInt);

			// Caps the displayed time at 99.9999 seconds.
			if(waveTimeSpent >= 99.9999f * randomInt)
			{	
				waveTimeSpent = 99.9999f * randomInt;
				UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/randomInt);
			}
		}

		if(canPress)
		{
			rotation = ImgShortHand.transform.localRotation;
			ImgLongHand.transform.rotation = Quaternion.identity;
			// The long hand takes twelve times the short hand's angle, so it makes twelve turns
			// per short-hand turn; a short-hand z of 330 gives 3960, which is 0 mod 360.
			ImgLongHand.transform.eulerAngles = new Vector3(0, 0, rotation.eulerAngles.z * 12);

		}
	}

	IEnumerator rotate()
	{
		canPress = true;
		// Tweens the short hand 360 degrees clockwise from where it stands, then restarts itself,
		// so the hand keeps turning until the coroutines and tweens are stopped.
		parms = new TweenParms().Prop("localEulerAngles", new Vector3(0, 0, ImgShortHand.transform.eulerAngles.z + -360)).Ease(EaseType.Linear);
		HOTween.To(ImgShortHand.transform, timeFor12Hours * speedUp, parms);

		yield return new WaitForSeconds(timeFor12Hours * speedUp);

		StartCoroutine(rotate());

	}

	void checkAns()
	{
		// Freezes both hands where they are, so the check reads the angle at the moment of the
		// press.
		StopAllCoroutines();
		HOTween.Kill();
		float ans = 360 - targetAngles;
		canPress = false;
		pressBtnTime += 1 * randomInt;

		// Takes the shorter way round the dial; a target of 350 against a hand at 10 gives 340, so
		// 20 is added.
		if(Mathf.Abs(ans - ImgLongHand.transform.eulerAngles.z) < 180)
		{
			totalAngles += Mathf.Abs(ans - ImgLongHand.transform.eulerAngles.z);
		}
		else
		{
			totalAngles += 360 - Mathf.Abs(ans - ImgLongHand.transform.eulerAngles.z);
		}

		bool correct = false;
		if(startAngles > endAngles)
		{

			// Hand angles are stored as 360 minus the dial angle; for start 330 and end 30 the
			// accepted band is 0–30 or 330–360.
			float correctLayer1 = 360 - endAngles;
			float correctLayer2 = 360 - startAngles;
			if(ImgLongHand.transform.eulerAngles.z >= 0 && ImgLongHand.transform.eulerAngles.z <= correctLayer2 || ImgLongHand.transform.eulerAngles.z >= correctLayer1
			   && ImgLongHand.transform.eulerAngles.z < 360)
			{
				correct = true;
			}
			else
			{
				correct = false;
			}


		}
		else if(startAngles < endAngles)
		{
			// For start 10 and end 50 the accepted band is 310–350.
			float correctLayer1 = 360 - startAngles;
			float correctLayer2 = 360 - endAngles;

			if(ImgLongHand.transform.eulerAngles.z >= correctLayer2 && ImgLongHand.transform.eulerAngles.z <= correctLayer1)
			{
				correct = true;
			}
			else
			{
				correct = false;
			}

		}

		if(correct)
		{

			// wave starts at 0, so twelve correct presses end the game.
			if(wave < maxWaveCount-1)
			{
				StartCoroutine(NewWave(false, false));
				isPlaying = false;
			}
			else
			{
				EndGame(false);
				isPlaying = false;
			}

		}
		else
		{

			StartCoroutine(showFail());

		}
	}

	IEnumerator showFail()
	{
		AudioUtil.GetInstance().PlaySoundEffect(audioFail);
		hasFailed = true;
		ImgCross.SetActive(true);
		// The cross starts at 0.8 scale, bounces to 1.2 in 0.1 s, then returns to its original
		// size.
		Vector3 oriScale = ImgCross.gameObject.transform.localScale;
		ImgCross.gameObject.transform.localScale = new Vector3(oriScale.x * 0.8f,oriScale.y * 0.8f,1);
		TweenParms parms = new TweenParms().Prop("localScale",new Vector3(oriScale.x * 1.2f,oriScale.y * 1.2f,1)).Ease(EaseType.EaseInOutBounce);
		HOTween.To(ImgCross.gameObject.transform, 0.1f,parms);
		parms = new TweenParms().Prop("localScale",new Vector3(oriScale.x,oriScale.y,1)).Ease(EaseType.EaseInOutBounce).Delay(0.1f);
		HOTween.To(ImgCross.gameObject.transform, 0.1f,parms);
		
		isCountingTime = false;
		yield return new WaitForSeconds(0.6f);
		
		ImgCross.SetActive(false);
		// Resumes the turn from the frozen angle; rotate sets canPress again.
		StartCoroutine(rotate());
		
		hasFailed = false;
		isCountingTime = true;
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

	/// <summary>
	/// The button index is ignored; any colour runs the same check, only while the hand is turning
	/// and no cross is shown.
	/// </summary>
	void BtnClicked(int num)
	{
		if(canPress)
		{
			if(!hasFailed)
			{
				checkAns();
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

	void BtnReleased(int num)
	{
		if(isCountingTime)
		{
			// Don't anything
		}
	}

	public override void BtnReplayClicked()
	{
		// Replay is accepted only mid-round or when the end dialog is showing.
		if(isPlaying || dialogOut.gameObject.activeSelf)
		{
			base.BtnReplayClicked();
		}
	}

	public override void RestartGame()
	{
		// Stopping coroutines first keeps a pending rotate or showFail from resuming after the
		// reset.
		StopAllCoroutines();
		base.RestartGame();
		destroyClone();

		randomInt = Random.Range(1, 9999);

		isPlaying = false;
		isCountingTime = false;
		hasFailed = false;
		ImgCross.SetActive(false);
		canPress = false;
		totalTimeSpent = 0;
		waveTimeSpent = 0;
		wave = 0;
		UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/randomInt);
		ImgShortHand.transform.eulerAngles = new Vector3(0,0,0);
		ImgLongHand.transform.eulerAngles = new Vector3(0,0,0);
		speedUp = 1;
		pressBtnTime = 0;
		totalAngles = 0;
	}
	

	protected override int CalculateWaveScore()
	{
		float ans = 360 - targetAngles;

		float angleError = 0;
		
		// Same wrapped error as in checkAns; under 5 degrees gives 1, under 15 gives 2, otherwise
		// 0.
		if(Mathf.Abs(ans - ImgLongHand.transform.eulerAngles.z) < 180)
		{
			angleError = Mathf.Abs(ans - ImgLongHand.transform.eulerAngles.z);
		}
		else
		{
			angleError = 360 - Mathf.Abs(ans - ImgLongHand.transform.eulerAngles.z);
		}
		
		int stars = 0;

		if(angleError < 5)
		{
			stars = 1;
		}
		else if(angleError < 15)
		{
			stars = 2;
		}
		
		return stars;
	}
	
	protected override void NewWaveAfterShowingScore()
	{
		isPlaying = true;
		wave++;
		isCountingTime = true;
		canPress = true;
		waveTimeSpent = 0;
		UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/randomInt);
		hasFailed = false;
		// From 1 this gives 0.9, 0.8 and so on down to 0.3; with the default 20 s, a turn lasts
		// 18, 16 and so on down to 6 s.
		if(speedUp > 0.3f)
		{
			speedUp -= 0.1f;
		}

		if(speedUp < 0.3f)
		{
			speedUp = 0.3f;
		}
		
		StartCoroutine(rotate());
	}

	protected override void SetScore()
	{
		// Dividing pressBtnTime by randomInt gives the press count, so the score is the mean angle
		// error per press.
		gameUtil.gameScore = totalAngles / (pressBtnTime / randomInt);
		Debug.Log(gameUtil.gameScore);
	}
	IEnumerator Failed()
	{
		base.FailGame();
		
		isPlaying = false;
		
		SetScore();
		
		yield return new WaitForSeconds(0.5f);
		dialogOut.gameObject.SetActive(true);
		StopAllCoroutines();
	}
	/// <summary>
	/// Resets the position, rotation and transform tweens on every object tagged "tween".
	/// </summary>
	void resetAllTween()
	{
		GameObject[] objArr = GameObject.FindGameObjectsWithTag("tween");
		foreach(GameObject obj in objArr)
		{
			TweenPosition tweenPosition = obj.GetComponent<TweenPosition>();
			if(tweenPosition)
			{
				tweenPosition.Reset();
			}
			
			TweenRotation tweenRotation = obj.GetComponent<TweenRotation>();
			if(tweenRotation)
			{
				tweenRotation.Reset();
			}
			
			TweenTransform tweenTransform = obj.GetComponent<TweenTransform>();
			if(tweenTransform)
			{
				tweenTransform.Reset();
			}
		}
	}
	
	void stopAllTween()
	{
		GameObject[] objArr = GameObject.FindGameObjectsWithTag("tween");
		foreach(GameObject obj in objArr)
		{
			TweenPosition tweenPosition = obj.GetComponent<TweenPosition>();
			if(tweenPosition)
			{
				tweenPosition.enabled = false;
			}
			
			TweenRotation tweenRotation = obj.GetComponent<TweenRotation>();
			if(tweenRotation)
			{
				tweenRotation.enabled = false;
			}
			
			TweenTransform tweenTransform = obj.GetComponent<TweenTransform>();
			if(tweenTransform)
			{
				tweenTransform.enabled = false;
			}
		}
	}
	
	void destroyClone()
	{
		GameObject[] objArr = GameObject.FindGameObjectsWithTag("clone");
		foreach(GameObject obj in objArr)
		{
			Destroy(obj);
		}
	}
	
	/// <summary>
	/// Swaps each slot with a random one at or after it; Random.Range with int bounds excludes the
	/// upper bound, so indices stay in range.
	/// </summary>
	void ShuffleArray(int[] array) 
	{
		for(int i = 0 ; i < array.Length ; i++)
		{
			int temp = array[i];
			int randomIndex = Random.Range(i,array.Length);
			array[i] = array[randomIndex];
			array[randomIndex] = temp;
		}
	}
}
