/*
 * Runs a game in which a series of 20 sausages slides across the screen and must be stuck by
 * pressing red and blue together while a sausage is inside a target band. movingSausage drives
 * each run with a HOTween move, then restarts itself a little faster until the sausages are used
 * up. Button presses start short hand animations that raise redClicked or blueClicked for 0.1 s.
 * Every frame, Update refreshes canStick and starts a checkStick coroutine that reads those flags
 * 0.1 s later. The `sticked` flag limits each sausage to one outcome, and each new run clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class GameSausage_Stick : GameBase {

	public UILabel lblScore;

	public UITexture chef;

	public Material[] chefFace;

	public AudioClip HitSound;
	public AudioClip WrongSound;
	
	public GameObject SpriteSausage;
	public Transform sausageStartPos;
	public Transform sausageEndPos;
	public Transform sausageStopPos;

	public Transform canClickStartPos;
	public Transform canClickEndPos;
	
	public GameObject SpriteHandLeft;
	public GameObject SpriteHandRight;
	public Transform handLeftBeginningPos;
	public Transform handLeftStartPos;
	public Transform handLeftClickedPos;
	public Transform handRightBeginningPos;
	public Transform handRightStartPos;
	public Transform handRightClickedPos;
	
	bool isPlayingHandAnimation;
	bool isPlayingLeftHandAnimation;
	bool isPlayingRightHandAnimation;
	
	TweenPosition tweenSausage;
	
	float movingSpeed;
	float delayTime;
	float speedAcceleration = 0.1f;
	
	int sausageAmount;
	int clickedAmount;
	int sausagesLeft;

	bool isCountingTime = false;
	
	bool canStick;
	bool sticked;
	bool redClicked;
	bool blueClicked;
	UISprite sausageScript;
	
	protected override void Start()
	{
		base.Start();
		sausageScript = SpriteSausage.GetComponent<UISprite>();
		RestartGame();
	}	
	
	/// <summary>
	/// A new checkStick coroutine starts each frame, so several can be waiting at once. `sticked`
	/// keeps only the first matching one acting per sausage.
	/// </summary>
	void Update() {
		if (isCountingTime) {
			checkCanStick();
			StartCoroutine(checkStick());
		}
	}
	
	protected override void StartGame()
	{
		isPlaying = true;
		isCountingTime = true;
		StartCoroutine(movingSausage());
	}
	
	/// <summary>
	/// Slides both hands from their beginning positions to their ready positions over 2 s.
	/// RestartGame snaps the hands to the beginning positions just before calling this.
	/// </summary>
	void startHand() {
		TweenPosition tweenTP = TweenPosition.Begin(SpriteHandLeft, 2f, handLeftStartPos.localPosition);
		tweenTP.ignoreTimeScale = false;
		tweenTP.method = UITweener.Method.Linear;
		
		tweenTP = TweenPosition.Begin(SpriteHandRight, 2f, handRightStartPos.localPosition);
		tweenTP.method = UITweener.Method.Linear;
	}
	
	/// <summary>
	/// Each run moves the sausage for movingSpeed seconds, waits delayTime, resets the sausage and
	/// chef face, then either starts the next run or ends the game.
	/// </summary>
	protected virtual IEnumerator movingSausage() {
		
		TweenParms parms = new TweenParms().Prop("localPosition", sausageEndPos.localPosition).Ease(EaseType.Linear);
		HOTween.To(SpriteSausage.transform, movingSpeed, parms);
		
		yield return (new WaitForSeconds(delayTime));
		
		sticked = false;
		SpriteSausage.transform.localPosition = sausageStartPos.localPosition;
		SpriteSausage.transform.eulerAngles = new Vector3(0f,0f,0f);
		sausageScript.spriteName = "sausage";
		SpriteSausage.transform.localScale = new Vector3(396f,130f,0f);
		chef.material = chefFace[0];
		// Counting down from 20, the run that finds sausagesLeft equal to 1 ends the game, so 20
		// runs are played.
		if (sausagesLeft > 1) {
			
			// Speed goes 2, 1.9, 1.8, and so on while it is above 0.5, with delayTime always 0.5 s
			// longer; for example, after the first run it is 1.9 s of movement plus 2.4 s total
			// wait.
			if (movingSpeed > 0.5f) {
				movingSpeed -= speedAcceleration;
			} else  if (movingSpeed <= 0) {
				movingSpeed = 0.5f;
			}
			
			delayTime = movingSpeed+0.5f;
			
			sausagesLeft--;
			
			StartCoroutine(movingSausage());
		} else {
			EndGame(true);
			isPlaying = false;
		}
	}
	
	/// <summary>
	/// Plays a press and return with both hands over 0.6 s, but only when both press flags are
	/// already set. It clears both flags at the end.
	/// </summary>
	protected virtual IEnumerator movingHand() {
		if (!isPlayingHandAnimation && redClicked && blueClicked) {
			
			isPlayingHandAnimation = true;
			
			TweenPosition tweenTP = TweenPosition.Begin(SpriteHandLeft, 0.3f, handLeftClickedPos.localPosition);
			tweenTP.ignoreTimeScale = false;
			tweenTP.method = UITweener.Method.BounceIn;
			
			tweenTP = TweenPosition.Begin(SpriteHandRight, 0.3f, handRightClickedPos.localPosition);
			tweenTP.method = UITweener.Method.BounceIn;
			
			yield return (new WaitForSeconds(0.3f));
			
			tweenTP = TweenPosition.Begin(SpriteHandLeft, 0.3f, handLeftStartPos.localPosition);
			tweenTP.method = UITweener.Method.Linear;
			
			tweenTP = TweenPosition.Begin(SpriteHandRight, 0.3f, handRightStartPos.localPosition);
			tweenTP.method = UITweener.Method.Linear;
			
			yield return (new WaitForSeconds(0.3f));
			
			redClicked = false;
			blueClicked = false;
			isPlayingHandAnimation = false;
		}
		yield return (new WaitForSeconds(0f));
	}
	
	/// <summary>
	/// The red press flag stays up for only 0.1 s, and the hand needs 0.25 s in total before
	/// another red press is accepted. A hit therefore needs the two presses close together in time.
	/// </summary>
	protected virtual IEnumerator movingLeftHand() {
		if (!isPlayingLeftHandAnimation && !redClicked) {
			
			isPlayingLeftHandAnimation = true;
			redClicked = true;
			
			TweenPosition tweenTP = TweenPosition.Begin(SpriteHandLeft, 0.05f, handLeftClickedPos.localPosition);
			tweenTP.ignoreTimeScale = false;
			tweenTP.method = UITweener.Method.BounceIn;
			
			yield return (new WaitForSeconds(0.1f));
			
			redClicked = false;

			yield return (new WaitForSeconds(0.1f));
			
			tweenTP = TweenPosition.Begin(SpriteHandLeft, 0.05f, handLeftStartPos.localPosition);
			tweenTP.method = UITweener.Method.Linear;
			
			yield return (new WaitForSeconds(0.05f));
			

			isPlayingLeftHandAnimation = false;
		}
		yield return (new WaitForSeconds(0f));
	}
	
	
	protected virtual IEnumerator movingRightHand() {
		if (!isPlayingRightHandAnimation && !blueClicked) {
			
			isPlayingRightHandAnimation = true;
			blueClicked = true;
			
			TweenPosition tweenTP = TweenPosition.Begin(SpriteHandRight, 0.05f, handRightClickedPos.localPosition);
			tweenTP.ignoreTimeScale = false;
			tweenTP.method = UITweener.Method.BounceIn;
			
			yield return (new WaitForSeconds(0.1f));
			
			blueClicked = false;
			
			yield return (new WaitForSeconds(0.1f));
			
			tweenTP = TweenPosition.Begin(SpriteHandRight, 0.05f, handRightStartPos.localPosition);
			tweenTP.method = UITweener.Method.Linear;
			
			yield return (new WaitForSeconds(0.05f));
			
			isPlayingRightHandAnimation = false;
		}
		yield return (new WaitForSeconds(0f));
	}
	
	
	protected virtual IEnumerator checkStick() {
		
		yield return (new WaitForSeconds(0.1f));
		
		// Only presses made while the sausage is inside the band count. Both flags up scores; a
		// single flag up throws the sausage off-screen toward that button's side and plays the
		// wrong sound.
		if (!sticked) {
			if (redClicked && blueClicked && canStick) {
				chef.material = chefFace[1];
				sausageScript.spriteName = "sausage-bounce";
				SpriteSausage.transform.localScale = new Vector3(320f,130f,0f);
				// A zero-duration tween snaps the sausage to the stop position. After 0.4 s it
				// returns to the start, with its scale restored to the 320x130 set just above.
				tweenSausage = TweenPosition.Begin(SpriteSausage, 0f, sausageStopPos.localPosition);
				tweenSausage.method = UITweener.Method.Linear;
				tweenSausage.ignoreTimeScale = false;
				
				Vector3 vt3_original = SpriteSausage.transform.localScale;
				Vector3 vt3 = vt3_original;
				vt3.x *= 1.0f;
				vt3.y *= 1.0f;
				SpriteSausage.transform.localScale = vt3;
				
				clickedAmount++;
				lblScore.text = clickedAmount.ToString();
				sticked = true;
				AudioUtil.GetInstance().PlaySoundEffect(HitSound);
				
				yield return (new WaitForSeconds(0.4f));
				
				SpriteSausage.transform.localPosition = sausageStartPos.localPosition;
				SpriteSausage.transform.localScale = vt3_original;
				
			} else if (redClicked && !blueClicked && canStick) {
				chef.material = chefFace[2];
				tweenSausage = TweenPosition.Begin(SpriteSausage, 1f, new Vector3(1500, 700, 0));
				tweenSausage.method = UITweener.Method.Linear;
				tweenSausage.ignoreTimeScale = false;
				
				Quaternion rotation = Quaternion.identity;
				rotation.eulerAngles = new Vector3(0,0,180);
				
				TweenRotation tweenR = TweenRotation.Begin(SpriteSausage, 0.2f, rotation);
				tweenR.ignoreTimeScale = false;
				sticked = true;
				AudioUtil.GetInstance().PlaySoundEffect(WrongSound);
				
			} else if (!redClicked && blueClicked && canStick) {
				chef.material = chefFace[2];
				tweenSausage = TweenPosition.Begin(SpriteSausage, 1f, new Vector3(-1500, 700, 0));
				tweenSausage.method = UITweener.Method.Linear;
				tweenSausage.ignoreTimeScale = false;
				
				Quaternion rotation = Quaternion.identity;
				rotation.eulerAngles = new Vector3(0,0,-180);
				
				TweenRotation tweenR = TweenRotation.Begin(SpriteSausage, 0.2f, rotation);
				tweenR.ignoreTimeScale = false;
				sticked = true;
				AudioUtil.GetInstance().PlaySoundEffect(WrongSound);
				
			}
			
		}
	}
	
	void checkCanStick() {
		// canStick is true only when the sausage's local y lies strictly between the
		// canClickEndPos and canClickStartPos heights.
		if (SpriteSausage.transform.localPosition.y < canClickStartPos.localPosition.y) {
			if (SpriteSausage.transform.localPosition.y > canClickEndPos.localPosition.y) {
				canStick = true;
			} else {
				canStick = false;
			}
		} else {
			canStick = false;
		}
	}

	void BtnRedClicked() {
		BtnClicked(0);
	}
	
	void BtnBlueClicked() {
		BtnClicked(1);
	}
	
	void BtnClicked(int num) {
		if (isCountingTime) {
			switch (num) {
			case 0:
				StartCoroutine(movingLeftHand());
				break;
			case 1:
				StartCoroutine(movingRightHand());
				break;
			default:
				break;
			}
		}
	}
	
	void BtnRedReleased() {
		BtnReleased(0);
	}
	
	void BtnBlueReleased() {
		BtnReleased(1);
	}
	
	void BtnReleased(int num) {
		switch (num) {
		case 0:
			break;
		case 1:
			break;
		default:
			break;
		}
	}
	
	
	/// <summary>
	/// Tagged tweens are stopped and reset before the restart so no hand or sausage tween keeps
	/// moving objects after the reset.
	/// </summary>
	public override void BtnReplayClicked() {
		base.BtnReplayClicked();
		if (isPlaying) {
			stopAllTween();
			resetAllTween();
			RestartGame();
		}
	}

	public override void RestartGame () {
		// Killing all HOTween tweens and coroutines stops the current sausage move and the run
		// loop before positions are reset.
		HOTween.Kill();

		StopAllCoroutines ();
		
		isPlaying = false;
		isCountingTime = false;
		
		SpriteHandLeft.transform.localPosition = handLeftBeginningPos.localPosition;
		SpriteHandRight.transform.localPosition = handRightBeginningPos.localPosition;
		startHand();
		SpriteSausage.transform.localPosition = sausageStartPos.localPosition;
		base.RestartGame();

		movingSpeed = 2f;
		delayTime = 2.5f;
		
		sausageAmount = 20;
		clickedAmount = 0;
		lblScore.text = clickedAmount.ToString();
		
		canStick = false;
		redClicked = false;
		blueClicked = false;
		isPlayingHandAnimation = false;
		
		isPlayingLeftHandAnimation = false;
		isPlayingRightHandAnimation = false;
		// sausagesLeft counts down from sausageAmount as each sausage finishes its run, and the
		// game ends when the last one has run.
		sausagesLeft = sausageAmount;
		sausageScript.spriteName = "sausage";
		SpriteSausage.transform.localScale = new Vector3(396f,130f,0f);
	}
	
	protected override void SetScore ()
	{
		gameUtil.gameScore = clickedAmount;
	}
	
	void resetAllTween() {
		GameObject[] objects = GameObject.FindGameObjectsWithTag("tween");
		TweenPosition tweenP;
		TweenRotation tweenR;
		foreach (GameObject ob in objects) {
			
			tweenP = ob.GetComponent<TweenPosition>();
			if (tweenP)
				tweenP.Reset();
			
			tweenR = ob.GetComponent<TweenRotation>();
			if (tweenR)
				tweenR.Reset();
			
			TweenTransform tweenT = ob.GetComponent<TweenTransform>();
			if(tweenT)
			{
				tweenT.Reset();
			}
		}
	}
	
	void stopAllTween() {
		GameObject[] objects = GameObject.FindGameObjectsWithTag("tween");
		TweenPosition tweenP;
		TweenRotation tweenR;
		foreach (GameObject ob in objects) {
			
			tweenP = ob.GetComponent<TweenPosition>();
			if (tweenP)
				tweenP.enabled= false;
			
			tweenR = ob.GetComponent<TweenRotation>();
			if (tweenR)
				tweenR.enabled= false;
			
			TweenTransform tweenT = ob.GetComponent<TweenTransform>();
			if(tweenT)
			{
				tweenT.enabled = false;
			}
		}
	}
}
