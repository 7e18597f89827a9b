/*
 * Runs a six-wave reaction round built around holding the green button: while it is held,
 * currentTime runs up to a random startTime of 1 to 5 seconds. At that point Update turns the
 * light red and starts the timer, and the wave succeeds only if green is released after that.
 * Releasing too early fails the run, or ends it in arcade mode. A finger sprite animates a hint on
 * the first wave and after five seconds without holding. Like the UFO game, times are stored
 * multiplied by randomInt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameHoldButton : GameBase
{
	private int wave;
	private int maxWaveCount = 6;

	private bool isCountingTime = false;
	private float totalTimeSpent = 0;
	private float waveTimeSpent = 0;
	private bool hasFailed = false;

	public UISprite trafficLight;
	private float startTime;
	private float currentTime;
	private bool isHolding;
	/// <summary>
	/// Set once the light has turned red, so a release is now on time.
	/// </summary>
	private bool canReleased;
	/// <summary>
	/// Set only while holding during a counted wave, so a release without such a hold is not
	/// judged.
	/// </summary>
	private bool canCheckAns;

	public GameObject tutorial;
	public UISprite spriteBtnText;
	public UISprite spriteFinger;
	public UISpriteAnimation aniFinger;
	private string holdBtnName;
	private string releasedBtnName;
	/// <summary>
	/// Seconds spent not holding; it is reset only on restart and on a new wave, and after 5 s the
	/// finger hint is shown.
	/// </summary>
	private float notPressTime = 0;

	private int randomInt;

	protected override void Start()
	{
		base.Start();
		Localization localization = Localization.instance;
		holdBtnName = localization.Get("GameHoldButton_holdBtnName");
		releasedBtnName = localization.Get("GameHoldButton_releasedBtnName");
		RestartGame();
	}
	
	protected override void StartGame()
	{
		isCountingTime = true;
		isPlaying = true;
		tutorial.SetActive(true);
	}

	void Update()
	{
		if (isCountingTime) {
			if (isHolding)
			{
				canCheckAns = true;
				// Keeps running across the whole hold and is cleared only when a wave or the game
				// resets.
				currentTime += Time.deltaTime;
				if (currentTime >= startTime) {
					if(spriteFinger.gameObject.activeInHierarchy)
					{
						aniFinger.enabled = true;
						aniFinger.framesPerSecond = 10;
					}
					spriteBtnText.spriteName = releasedBtnName;
					canReleased = true;
					// Scaled by randomInt like the UFO game; the label shows milliseconds, e.g.
					// 0.3 s gives "0300", capped at "9999".
					waveTimeSpent += Time.deltaTime*randomInt;
					lblTimer1.text = string.Format("{0:D4}", (int)((waveTimeSpent*1000) / randomInt));
					if (waveTimeSpent >= 9.9999f*randomInt) {
						waveTimeSpent = 9.9999f*randomInt;
						lblTimer1.text = string.Format("{0:D4}", (int)((waveTimeSpent*1000) / randomInt));
					}
					trafficLight.spriteName = "traffic_light_red";
				}
			}
		}
		if (!isHolding)
		{
			notPressTime += Time.deltaTime;
			if (notPressTime > 5f) {
				spriteFinger.gameObject.SetActive(true);
				aniFinger.enabled = true;
			}
		}
	
	}

	private void resetFinger()
	{
		aniFinger.enabled = false;
		spriteFinger.spriteName = "finger-hold-1";
		aniFinger.Reset();
		aniFinger.framesPerSecond = 2;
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
		if (isCountingTime) {
		}
	}

	void BtnGreenPressed()
	{
		BtnPressed(1);
	}
	/// <summary>
	/// Only the green button has a press handler; on wave 0 the finger is frozen on its pressing
	/// frame, and on later waves it is hidden.
	/// </summary>
	void BtnPressed(int num) {
		switch (num) {
		case 1:
			isHolding = true;
			if (wave == 0) {
				aniFinger.enabled = false;
				spriteFinger.spriteName = "finger-hold-2";
			} else {
				spriteFinger.gameObject.SetActive(false);
			}
			break;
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

	public override void BtnReplayClicked ()
	{

		if (isPlaying || dialogOut.gameObject.activeSelf) {
			base.BtnReplayClicked ();
		}

	}

	void BtnReleased(int num) {
		isHolding = false;
		if (isCountingTime) {
			if(spriteFinger.gameObject.activeInHierarchy)
			{
				aniFinger.enabled = false;
				spriteFinger.spriteName = "finger-hold-1";
			}
			switch (num) {
			case 1:
				// Released after the light turned red: the wave succeeds, and with maxWaveCount 6
				// the release on wave 5 ends the game.
				if (canReleased && canCheckAns) {
					isCountingTime = false;
					totalTimeSpent += waveTimeSpent;
					if (wave < maxWaveCount - 1) {
						StartCoroutine(NewWave(false,false));
						isPlaying = false;
					} else {
						EndGame(false);
						isPlaying = false;
					}
				}
				else if (!canReleased && canCheckAns) {
					isCountingTime = false;
					hasFailed = true;
					if (!gameUtil.isArcadeMode) {
						SetInstantFailMessage(Localization.instance.Get("lv_HoldButton_fail"));
						StartCoroutine(Failed());
					} else {
						EndGame(true);
						isPlaying = false;
					}
				}
				break;
			}
		} else {
			// Outside a counted wave, releasing just restores the hint on wave 0 or hides it
			// later.
			if (wave == 0) {
				spriteFinger.spriteName = "finger-hold-1";
				aniFinger.enabled = true;
			} else {
				spriteFinger.gameObject.SetActive(false);
			}
		}
	}



	public override void RestartGame()
	{
		StopAllCoroutines();
		base.RestartGame();
		randomInt = Random.Range(1, 9999);
		isPlaying = false;
		isCountingTime = false;
		totalTimeSpent = 0;
		waveTimeSpent = 0*randomInt;
		wave = 0;
		hasFailed = false;
		notPressTime = 0;
		lblTimer1.text = "0000";
		trafficLight.spriteName = "traffic_light_green";
		canReleased = false;
		canCheckAns = false;
		// Random.Range with floats can return either bound, so the red light comes after 1 to 5
		// seconds of holding.
		startTime = Random.Range(1f, 5f);
		currentTime = 0;
		tutorial.SetActive(false);
		spriteBtnText.spriteName = holdBtnName;
		spriteFinger.gameObject.SetActive(true);
		resetFinger();
		aniFinger.enabled = true;
	}
	
	protected override int CalculateWaveScore()
	{
		int result = 0;
		// Scaled thresholds: a reaction under 0.4 s gives 1, under 0.64 s gives 2, anything slower
		// gives 0.
		if (waveTimeSpent < 0.4f*randomInt)
		{
			result = 1;
		}
		else if (waveTimeSpent < 0.64f*randomInt)
		{
			result = 2;
		}
		
		return result;
	}
	
	protected override void NewWaveAfterShowingScore()
	{
		wave++;
		isPlaying = true;
		isCountingTime = true;
		waveTimeSpent = 0*randomInt;
		lblTimer1.text = "0000";
		hasFailed = false;
		notPressTime = 0;
		trafficLight.spriteName = "traffic_light_green";
		canReleased = false;
		canCheckAns = false;
		startTime = Random.Range(1f, 5f);
		currentTime = 0;
		tutorial.SetActive(true);
		spriteFinger.gameObject.SetActive(false);
		resetFinger();
		spriteBtnText.spriteName = holdBtnName;
	}

	protected override void SetScore()
	{
		if (!hasFailed)
		{
			// Average reaction in milliseconds over six waves, e.g. a 3.0 s total gives 3000 / 6 =
			// 500.
			gameUtil.gameScore = (int)((totalTimeSpent*1000) / randomInt / maxWaveCount);
			gameUtil.checkScoreHackForTimer2ms((int)gameUtil.gameScore, totalTimeSpent*1000, randomInt, maxWaveCount);
		}
		else
		{
			gameUtil.gameScore = 9999;
		}
	}

	private IEnumerator Failed()
	{
		FailGame();
		isPlaying = false;
		isHolding = false;
		isCountingTime = false;
		// Called after hasFailed is set, so the stored score is 9999.
		SetScore();
		yield return new WaitForSeconds(0.5f);
		dialogOut.gameObject.SetActive(true);
	}
}
