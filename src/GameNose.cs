/*
 * Runs a pull-count round. The red button pulls one nose hair, spawning a falling hair and
 * alternating which hand animates. The blue button ends the round, which succeeds only if exactly
 * 37 pulls were made. Update advances the scaled timer and refreshes the pull label, fading it
 * once eight pulls are reached. BtnClicked holds the rules: a pull past the target, or a finish at
 * any other count, sets a fail message and runs Failed, while a correct finish runs
 * BtnDoneClicked, which adds the wave time to the total that SetScore reports. RestartGame resets
 * counters, sprites and the label tween before StartGame replays it.
 */
using UnityEngine;
using System.Collections;

public class GameNose : GameBase {
	
	private int wave;
	private bool isCountingTime;
	private float totalTimeSpent;
	/// <summary>
	/// Like currentNum, timer values are stored multiplied by randomInt and divided by it for
	/// display and scoring.
	/// </summary>
	private float waveTimeSpent;
	
	public UISprite ImgHead;
	public TweenPosition ImgHandLeft;
	public TweenPosition ImgHandRight;
	public GameObject imgHeadNormal;
	public GameObject headCry;
	public GameObject imgNose;
	public GameObject prefabHair;
	public Transform hairParent;
	
	public NoseHand hand;

	public AudioClip audioHurt;
	
	private bool isRotatingLeft;
	private bool isSprintBack;
	private float rotationDistanceX;
	private float rotationDistanceY;
	private float rotationSpeed;
	
	private float clickSpeed;
	private System.TimeSpan timeDifference;
	private System.DateTime lastClickTime;
	private System.DateTime lastPlayTime;
	
	/// <summary>
	/// The pull goal is set to 37 in RestartGame; currentNum is compared against it scaled by
	/// randomInt.
	/// </summary>
	private int targetNum;
	private int currentNum;
	
	public GameObject lblPull;

	private bool isLeft;
	
	private int randomInt;
	
	protected override void Start () {
		base.Start();
		RestartGame();
	}
	
	protected override void StartGame() {
		isCountingTime = true;
		isPlaying = true;
		
		TweenPosition tmpTP = lblPull.GetComponent<TweenPosition>();
		tmpTP.enabled = true;
	}
	
	private void Update () {
		if (isCountingTime)
		{
			// Clamped at 99.9999 shown seconds.
			waveTimeSpent += Time.deltaTime * randomInt;
			UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/randomInt);
			if (waveTimeSpent >= 99.9999f*randomInt)
			{
				waveTimeSpent = 99.9999f * randomInt;
				UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/randomInt);
			}
			
			Localization lc = Localization.instance;
			
			UILabel tmpUIL = lblPull.GetComponent<UILabel>();
			// Shows the unscaled pull count followed by the localized suffix, replacing the plain
			// text set on restart.
			tmpUIL.text = (currentNum/randomInt) + " " + lc.Get("GameNose_lblPull");
			
			if (tmpUIL.alpha > 0 && currentNum >= 8*randomInt)
			{
				// Alpha drops by 0.5 per second, so a fully visible label is gone about two
				// seconds after the eighth pull.
				tmpUIL.alpha = tmpUIL.alpha - 0.1f*Time.deltaTime*5;
			}
		}
	}
	
	void BtnPullClicked()
	{
		// Each pull switches sides: from the right the head turns left and the left hand tween
		// restarts, and the reverse; disabling, resetting and re-enabling replays the tween from
		// its start.
		if (isLeft)
		{
			ImgHead.spriteName = "n_head_right";
			isLeft = false;
			ImgHandRight.enabled = false;
			ImgHandRight.Reset();
			ImgHandRight.enabled = true;
		}
		else
		{
			ImgHead.spriteName = "n_head_left";
			isLeft = true;
			ImgHandLeft.enabled = false;
			ImgHandLeft.Reset();
			ImgHandLeft.enabled = true;
		}
		
		GameObject newHair = Instantiate(prefabHair) as GameObject;
		newHair.transform.parent = hairParent;
		newHair.transform.localScale = new Vector3(66f,76f,1f);
		// The hair spawns on the side that matches the new isLeft value.
		if(isLeft)
		{
			newHair.transform.localPosition = new Vector3(-100f,-135f,0f);
		}
		else
		{
			newHair.transform.localPosition = new Vector3(70f,-135f,0f);
		}
	}
	
	protected virtual IEnumerator BtnDoneClicked()
	{
		// Yields once before ending the round; totalTimeSpent receives this wave's time so
		// SetScore can report it.
		yield return new WaitForSeconds(0f);
		isCountingTime = false;
		totalTimeSpent += waveTimeSpent;
		EndGame(false);
		isPlaying = false;
	}
	
	private void BtnRedClicked()
	{
		BtnClicked(0);
	}
	
	private void BtnGreenClicked()
	{
		BtnClicked(1);
	}
	
	private void BtnBlueClicked()
	{
		BtnClicked(2);
	}
	
	private void BtnClicked(int num)
	{
		if (isCountingTime)
		{
			// Green (1) has no case and is ignored. Blue succeeds only at exactly 37 pulls; e.g.
			// finishing at 30 fails with a message quoting 30.
			switch (num)
			{
			case (0):
				// A pull counts only below the target; pressing at 37 pulls fails the round
				// instead of counting a 38th.
				if (currentNum < targetNum*randomInt)
				{
					currentNum += 1*randomInt;
					BtnPullClicked();
					AudioUtil.GetInstance().PlaySoundEffect(audioHurt);
				}
				else
				{
					isCountingTime = false;
					SetInstantFailMessage("Don't pull over 37 times.");
					StartCoroutine(Failed());
				}
				break;
			case (2):
				if (currentNum == targetNum*randomInt)
				{
					StartCoroutine(BtnDoneClicked());
				}
				else
				{
					isCountingTime = false;
					SetInstantFailMessage(Localization.instance.Get("lv_Nose_fail_1") + " " + (currentNum/randomInt) + " " + Localization.instance.Get("lv_Nose_fail_2"));
					StartCoroutine(Failed());
				}
				break;
			}
		}
	}
	
	private void BtnRedReleased()
	{
		BtnReleased(0);
	}
	
	private void BtnGreenReleased()
	{
		BtnReleased(1);
	}
	
	private void BtnBlueReleased()
	{
		BtnReleased(2);
	}
	
	private void BtnReleased(int num) {
		if (isCountingTime) {
		}
	}

	public override void BtnReplayClicked()
	{
		if (isPlaying || dialogOut.gameObject.activeSelf) {
			base.BtnReplayClicked();
		}
	}
	
	public override void RestartGame() {
		StopAllCoroutines();
		base.RestartGame();
		destroyClone();
		
		// A new factor from 1 to 9998 is chosen each restart, before the scaled fields are reset
		// with it.
		randomInt = UnityEngine.Random.Range(1, 9999);
		
		isPlaying = false;
		isCountingTime = false;
		totalTimeSpent = 0;
		waveTimeSpent = 0*randomInt;
		wave = 0;
		UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/randomInt);
		
		isLeft = false;
		ImgHead.spriteName = "n_head_normal";
		
		targetNum = 37;
		currentNum = 0*randomInt;
		UILabel tmpUIL = lblPull.GetComponent<UILabel>();
		tmpUIL.text = (currentNum/randomInt) + " Pulls";
		tmpUIL.alpha = 1f;
		
		// The label tween is stopped and rewound here so StartGame can enable it from the
		// beginning.
		TweenPosition tmpTP = lblPull.GetComponent<TweenPosition>();
		tmpTP.enabled = false;
		tmpTP.Reset();
	}
	
	protected override int CalculateWaveScore()
	{
		int tmpScore = 0;
		// Under 5 s scores 1, under 8 s scores 2, and slower scores 0.
		if (waveTimeSpent < (5.0f*randomInt))
		{
			tmpScore = 1;
		}
		else if (waveTimeSpent < (8.0f*randomInt))
		{
			tmpScore = 2;
		}
		return tmpScore;
	}
	
	protected override void NewWaveAfterShowingScore()
	{
		isPlaying = true;
		wave++;
		isCountingTime = false;
		waveTimeSpent = 0*randomInt;
		UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/randomInt);
	}

	protected override void SetScore() {
		// Reports the summed time truncated to hundredths.
		gameUtil.gameScore = totalTimeSpent / randomInt - (totalTimeSpent / randomInt) % 0.01f;
		gameUtil.checkScoreHackForTimer1(gameUtil.gameScore, totalTimeSpent, randomInt, 2);
	}

	private IEnumerator Failed()
	{
		// Ends the round and stores the score, then shows the result dialog after half a second.
		FailGame();
		isPlaying = false;
		SetScore();
		yield return new WaitForSeconds(0.5f);
		dialogOut.gameObject.SetActive(true);
		StopAllCoroutines();
	}
	
	private void resetAllTween()
	{
		GameObject[] fxs = GameObject.FindGameObjectsWithTag("tween");
		foreach(GameObject fx in fxs) {
			TweenPosition tmpTP = fx.GetComponent<TweenPosition>();
			if (tmpTP)
			{
				tmpTP.Reset();
			}
			
			TweenRotation tmpTR = fx.GetComponent<TweenRotation>();
			if (tmpTR)
			{
				tmpTR.Reset();
			}
			
			TweenTransform tmpTT = fx.GetComponent<TweenTransform>();
			if (tmpTT)
			{
				tmpTT.Reset();
			}
		}
	}
	
	private void stopAllTween()
	{
		GameObject[] fxs = GameObject.FindGameObjectsWithTag("tween");
		foreach(GameObject fx in fxs) {
			TweenPosition tmpTP = fx.GetComponent<TweenPosition>();
			if (tmpTP)
			{
				tmpTP.enabled = false;
			}
			
			TweenRotation tmpTR = fx.GetComponent<TweenRotation>();
			if (tmpTR)
			{
				tmpTR.enabled = false;
			}
			
			TweenTransform tmpTT = fx.GetComponent<TweenTransform>();
			if (tmpTT)
			{
				tmpTT.enabled = false;
			}
		}
	}
	
	private void destroyClone()
	{
		GameObject[] fxs = GameObject.FindGameObjectsWithTag("clone");
		foreach(GameObject fx in fxs) {
			Destroy(fx);
		}
	}
}
