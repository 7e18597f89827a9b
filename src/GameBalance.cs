/*
 * Runs a tilt-to-balance minigame. The device's sideways tilt, a pull that grows with the current
 * lean, and a random sideways push all turn a bone sprite, and the player must keep that angle
 * inside ±70°. Update drives the timer, the angle and the on-screen pointer each frame. The
 * turningDog coroutine rolls the push every 2 s and strengthens the drift, while moleTime
 * re-triggers the indicator tweens. Elapsed time is stored multiplied by randomInt and divided
 * back whenever it is shown or scored, so randomInt must be set in RestartGame before any timing
 * runs.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameBalance : GameBase
{
	/// <summary>
	/// Counter of waves, advanced in NewWaveAfterShowingScore.
	/// </summary>
	int wave = 0 ;
	bool isCountingTime = false;
	/// <summary>
	/// Seconds elapsed times randomInt. Divide by randomInt to get real seconds.
	/// </summary>
	float waveTimeSpent = 0;
	/// <summary>
	/// Guards EndGame so it runs only once when the angle leaves the safe range.
	/// </summary>
	bool hasFailed = false;
	public GameObject SpriteBoneObj;
	public GameObject SpriteBone;
	public GameObject SpriteDogAndBoneObj;
	float speedOfAccZ = 1f;
	float speedOfRotateZ = 200f;
	float rotateZ = 0f;
	float autoMoveRange = 15f;
	float shiftZ = 0f;
	Quaternion rotation = Quaternion.identity;

	/// <summary>
	/// Grows by 0.1 per dog turn. It is fed to Mathf.Lerp, which clamps t to 1, so the drift stops
	/// growing after ten turns.
	/// </summary>
	float driftFactor = 0f;

	//ไว้เก็บทิศทางการหมุนของตัว dog
	public int dogTurning = 1;
	/// <summary>
	/// Extra degrees per second from the dog: 15, 0 or -15.
	/// </summary>
	float dogTurningZ = 0f;
	Quaternion rotationDog =Quaternion.identity;
	TweenTransform tweenT;
	TweenRotation tweenR;
	TweenPosition tweenP;
	TweenRotation tweenR2;
	/// <summary>
	/// Half-width of the safe angle. Reaching ±70° ends the game.
	/// </summary>
	float rotateRange = 70f;

	public GameObject ImgPointer;

	/// <summary>
	/// Scale factor for waveTimeSpent, chosen from 1 to 9998 on each restart.
	/// </summary>
	int randomInt;

	protected override void Start ()
	{
		base.Start();
		RestartGame();
	}
	
	protected override void StartGame()
	{
		isCountingTime = true;
		isPlaying = true;
		// moleTime starts only here, whereas turningDog is already running from RestartGame.
		StartCoroutine(moleTime());
	}

	void Update ()
	{ 
		if(isCountingTime)
		{
			waveTimeSpent += (Time.deltaTime * randomInt);

			UpdateTimerForBalance(lblTimer1,lblTimer2,waveTimeSpent / randomInt);
			// Caps the displayed time at 999.999 s.
			if(waveTimeSpent >= 999.999f * randomInt){
				waveTimeSpent = 999.999f * randomInt;
				UpdateTimerForBalance(lblTimer1,lblTimer2,waveTimeSpent / randomInt);
			}
			//for using in iPhone
			Vector3 dir = Vector3.zero;
			dir.z = Input.acceleration.x;
			//To ensure we don't exceed our device's max sensitivty we normalize the Vector3 dir.
			if (dir.sqrMagnitude > 1)
				dir.Normalize();
			// Maps tilt to a turn speed: x is clamped to ±0.5, inverted and doubled, giving -1..1.
			speedOfAccZ = Mathf.Clamp(dir.z,-.5f,.5f) * -1f *2;
			// Lean makes itself worse. At rotateZ 35, shiftZ is 0.4, which turns at 0.4·200 =
			// 80°/s outward even with the device held flat.
			shiftZ = .8f * (rotateZ/rotateRange);
			if(rotateZ < rotateRange && rotateZ > -1f * rotateRange){
				rotateZ += ((speedOfAccZ + shiftZ) * Time.deltaTime * speedOfRotateZ) + (dogTurningZ * 1f * Time.deltaTime );

				// After the first 4 s an extra drift pushes away from centre, rising from 1 to 15
				// deg/s as driftFactor goes from 0 to 1.
				if(waveTimeSpent > 4f * randomInt){
					if(rotateZ > 0){
						rotateZ += Mathf.Lerp (1f,autoMoveRange,driftFactor) * Time.deltaTime;
					}else{
						rotateZ -= Mathf.Lerp (1f,autoMoveRange,driftFactor) * Time.deltaTime;
					}
				}

				rotation.eulerAngles = new Vector3(0.0f, 0.0f,rotateZ);
				SpriteBoneObj.transform.localRotation = rotation;

				
				// Maps the angle to a pointer x. At -70° it is 185, at 0° it is 0 and at 70° it is
				// -185.
				ImgPointer.transform.localPosition = new Vector3(Mathf.Lerp (185f,-185, ((rotateZ + rotateRange) / (rotateRange*2f))),ImgPointer.transform.localPosition.y ,ImgPointer.transform.localPosition.z);

				
			}else{
				if(!hasFailed){
					EndGame(true);
				}
				hasFailed = true;
				isCountingTime = false;

				// The failure animation switches on the bone's transform and rotation tweens,
				// which RestartGame left disabled.
				tweenT = SpriteBone.GetComponent<TweenTransform>();
				tweenR = SpriteBone.GetComponent<TweenRotation>();

				tweenT.enabled = true;
				tweenR.enabled = true;
				tweenT.ignoreTimeScale = false;
				tweenR.ignoreTimeScale = false;
				SpriteBone.tag = "tween";
				isPlaying = false;
			}
		}
	}

	/// <summary>
	/// Self-restarting loop. Each pass first applies the dogTurning chosen on the previous pass,
	/// waits 2 s, then picks a new one. Before StartGame it re-polls each frame, and after a
	/// failure it stops.
	/// </summary>
	protected virtual IEnumerator turningDog(){
		//random dog seeing
		if(isCountingTime){
			if(waveTimeSpent > 4f * randomInt){
				switch (dogTurning){
				case 0:
					dogTurningZ = 15f;
					break;
				case 1:
					dogTurningZ = 0f;
					break;
				case 2:
					dogTurningZ = -15f;
					break;
				default:
					dogTurningZ = 0f;
					break;
				}
			}

			yield return new WaitForSeconds(2f);
			if(!hasFailed){
				if(waveTimeSpent > 4f * randomInt){
					driftFactor += 0.1f;

					// Re-rolls until the value differs, so the push always changes: 0, 1 or 2.
					int newTurn = UnityEngine.Random.Range(0,3);
					while(newTurn == dogTurning){
						newTurn = UnityEngine.Random.Range(0,3);
					}
					dogTurning = newTurn;
				}
				
				StartCoroutine(turningDog());
			}
		}else{
			yield return new WaitForSeconds(Time.deltaTime);
			StartCoroutine(turningDog());
		}
		
	}


	public void playBoneAni (){
		UISpriteAnimation animation = SpriteBone.GetComponent<UISpriteAnimation>();
		animation.enabled = true;
	}
	public TweenPosition[] TpIndicator;

	/// <summary>
	/// Every 23 s, gives each indicator a random delay of 4–20 s and duration of 1–3 s. At most 20
	/// + 3 = 23 s, so a run finishes before the next round.
	/// </summary>
	protected virtual IEnumerator moleTime()
	{
		for(int i = 0;i < TpIndicator.Length; i++){
			TpIndicator[i].enabled = false;
			TpIndicator[i].delay = UnityEngine.Random.Range(4f,20f);
			TpIndicator[i].duration = UnityEngine.Random.Range(1f,3f);
			TpIndicator[i].Reset();
			TpIndicator[i].enabled = true;
		}
		yield return new WaitForSeconds(23f);
		StartCoroutine(moleTime());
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
		// Replay is forwarded only mid-game or when the end dialog is showing.
		if(isPlaying || dialogOut.gameObject.activeSelf)
			base.BtnReplayClicked();
	}
	
	public override void RestartGame()
	{
		// These run before the tween fields are cached below. On the first call from Start the
		// fields are still null, which is why the helpers check for null.
		resetAllTween();
		stopAllTween();
		StopAllCoroutines();

		base.RestartGame();
		
		// The upper bound is exclusive for ints, so randomInt is 1..9998. Never zero, which keeps
		// the divisions valid.
		randomInt = UnityEngine.Random.Range(1,9999);
		isPlaying = false;
		isCountingTime = false;
		waveTimeSpent = 0 * randomInt;
		wave = 0;
		UpdateTimerForBalance(lblTimer1,lblTimer2,0);
		hasFailed = false;

		rotation.eulerAngles = Vector3.zero;
		rotationDog.eulerAngles = Vector3.zero;
		SpriteBone.transform.localRotation = rotation;
		SpriteBoneObj.transform.localRotation = rotation;
		SpriteDogAndBoneObj.transform.localRotation = rotationDog;
		tweenT = SpriteBone.GetComponent<TweenTransform>();
		tweenR = SpriteBone.GetComponent<TweenRotation>();
		tweenP = SpriteBone.GetComponent<TweenPosition>();
		tweenT.Reset();
		tweenR.Reset();
		tweenP.Reset();
		tweenT.enabled = false;
		tweenR.enabled = false;
		// Only the position tween stays enabled after a reset. The transform and rotation tweens
		// wait for the failure branch in Update.
		tweenP.enabled = true;
		tweenT.ignoreTimeScale = false;
		tweenR.ignoreTimeScale = false;
		tweenP.ignoreTimeScale = false;

		rotateZ = 0f;
		shiftZ = 0f;
		driftFactor = 0f;

		dogTurning = 1;
		dogTurningZ = 0f;
		ImgPointer.transform.localPosition = new Vector3(Mathf.Lerp (185f,-185, ((rotateZ + rotateRange) / (rotateRange*2f))),ImgPointer.transform.localPosition.y ,ImgPointer.transform.localPosition.z);

		UISpriteAnimation animation = SpriteBone.GetComponent<UISpriteAnimation>();
		animation.enabled = false;
		animation.Reset();
		UISprite sprite = SpriteBone.GetComponent<UISprite>();
		sprite.spriteName = "balance_cow-1";
		for(int i = 0;i < TpIndicator.Length; i++){
			TpIndicator[i].enabled = false;
			TpIndicator[i].Reset();
		}
		// The coroutine idles until StartGame sets isCountingTime.
		StartCoroutine(turningDog());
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
		wave++;
		isCountingTime = false;
		waveTimeSpent = 0 * randomInt;
		UpdateTimerForBalance(lblTimer1,lblTimer2,0);
		hasFailed = false;
	}

	protected override void SetScore()
	{
		// Truncates seconds to tenths: 12.37 s becomes 12.37 − 0.07 ≈ 12.3.
		gameUtil.gameScore = (waveTimeSpent/randomInt - waveTimeSpent/randomInt % 0.1f);
		gameUtil.checkScoreHackForTimer1(gameUtil.gameScore , waveTimeSpent,randomInt,1);
	}

	IEnumerator Failed()
	{
		// Fails the game, stores the score, then shows the dialog after 0.5 s.
		FailGame();
		SetScore();
		yield return new WaitForSeconds(0.5f);
		dialogOut.gameObject.SetActive(true);
	}	

	private void resetAllTween()
	{
		if(tweenT != null){
			tweenT.Reset();
		}
		if(tweenR != null){
			tweenR.Reset();
		}
		if(tweenP != null){
			tweenP.Reset();
		}
	}

	private void stopAllTween()
	{
		if(tweenT != null){
			tweenT.enabled = false;
		}
		if(tweenR != null){
			tweenR.enabled = false;
		}
		if(tweenP != null){
			tweenP.enabled = false;
		}
	}
}
