/*
 * Runs a timed puzzle on three columns joined by horizontal rungs: each wave adds one rung at a
 * random unused step and moves the ghost to a random start column, then times the player until
 * they press red, green or blue for the column they expect it to reach. The press stops the timer
 * and starts nextStep, which walks the ghost down, crossing each rung that touches its column,
 * then checks the pick. Rungs stay until RestartGame, and speedUp shortens delays and tweens by
 * 10% per wave. A correct pick adds the wave time and advances until maxWaveCount waves; a wrong
 * one fails.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections;

public class GameGhostLeg : GameBase {
	
	private int wave = 0;
	private bool isCountingTime = false;
	
	private float totalTimeSpent = 0f;
	private float waveTimeSpent = 0f;
	private int maxWaveCount = 10;
	
	private bool hasFailed = false;
	
	public GameObject[] Step;
	public GameObject[] StepLeft;
	public GameObject[] StepMid;
	public GameObject[] StepRight;
	public GameObject[] startPos;
	public GameObject[] endPos;
	public TweenPosition ImgGhost;
	
	private int ghostPos;
	private bool isMovingGhost = false;
	
	public float distanceStep = 40.0f;
	public GameObject TemGhostPos;
	private int currentStep = 0;
	
	public GameObject prefabcommonLine;
	
	/// <summary>
	/// These are per-step rung flags: leftHLine marks a rung between columns 0 and 1, rightHLine
	/// one between 1 and 2, and usedLine prevents a second rung on the same step.
	/// </summary>
	private bool[] leftHLine;
	private bool[] rightHLine;
	private bool[] usedLine;
	private bool isGoHLine;

	public float moveTime = 0.2f;
	public float moveTime2 = 0.5f;
	public GameObject imgBlackWall;
    public GameObject imgBlackWallTop;
	
	/// <summary>
	/// The column the player picked: 0 red, 1 green, 2 blue.
	/// </summary>
	private int choosingAns = 0;
	private bool isDraw = false;
	
	public GameObject[] mainBlackLine;

	public GameObject startPosGrp;


	float heightRatio;
	float pixelHeight;
	int randomInt;
	float speedUp = 1;
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		
		leftHLine = new bool[Step.Length];
		rightHLine = new bool[Step.Length];
		usedLine = new bool[Step.Length];
		
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);

		// Extra height beyond a 960-unit layout: activeHeight 1136 gives a ratio of about 1.183
		// and a pixelHeight of 176, while 960 gives 0.
		heightRatio = root.activeHeight/960f;
		pixelHeight = 960 * heightRatio - 960;

		resetPosition();
		RestartGame();
	}

	void resetPosition() {
		for (int i = 0; i < mainBlackLine.Length; i++) {
			mainBlackLine[i].transform.localScale = new Vector3(12, mainBlackLine[i].transform.localScale.y + pixelHeight, 1);
		}
		float tempYPos = 0;
		// Walks the steps from last to first; each step's new y is its own y plus distanceStep,
		// plus pixelHeight / Step.Length, plus the new y of the step after it, so the offsets
		// build up toward index 0.
		for (int i = Step.Length -1; i >= 0; i--) {
			Step[i].transform.localPosition = new Vector3 (0, Step[i].transform.localPosition.y + distanceStep + (pixelHeight / Step.Length) + tempYPos, Step[i].transform.localPosition.z);
		tempYPos = Step[i].transform.localPosition.y;
		}

		startPosGrp.transform.localPosition = new Vector3 (0, startPosGrp.transform.localPosition.y + pixelHeight, startPosGrp.transform.localPosition.z);
		ImgGhost.gameObject.transform.position = startPos [0].gameObject.transform.position;

        imgBlackWall.gameObject.transform.localScale = new Vector3(imgBlackWall.gameObject.transform.localScale.x, imgBlackWall.gameObject.transform.localScale.y + pixelHeight, imgBlackWall.gameObject.transform.localScale.z);
        imgBlackWallTop.gameObject.transform.localPosition = new Vector3(imgBlackWallTop.gameObject.transform.localPosition.x, imgBlackWallTop.gameObject.transform.localPosition.y + pixelHeight, imgBlackWallTop.gameObject.transform.localPosition.z);
	}

	protected override void StartGame() {
		isPlaying = true;
		StartCoroutine(buildLine());
	}
	
	void Update() {
		if (isCountingTime) {
			// Time is stored scaled by randomInt; the label shows milliseconds in four digits and
			// stops at 9.9999 s, which displays as "9999".
			waveTimeSpent += Time.deltaTime * randomInt;
			lblTimer1.text = string.Format("{0:D4}", (int)(waveTimeSpent * 1000 / randomInt));
			if (waveTimeSpent >= 9.9999f * randomInt) {
				waveTimeSpent = 9.9999f * randomInt;
				lblTimer1.text = string.Format("{0:D4}", (int)(waveTimeSpent * 1000 / randomInt));
			}
		}
	}
	
	IEnumerator buildLine() {



        // Slides imgBlackWallTop in from x 720 to 0, shows and moves the ghost and adds a rung
        // while it is covered, slides the wall out to -720, then starts the timer; isMovingGhost
        // stays true until then, so nextStep does nothing in the meantime.
        imgBlackWallTop.transform.localPosition = new Vector3(720, imgBlackWallTop.transform.localPosition.y, imgBlackWallTop.transform.localPosition.z);
        TweenParms parms = new TweenParms().Prop("localPosition", new Vector3(0, imgBlackWallTop.transform.localPosition.y, imgBlackWallTop.transform.localPosition.z)).Ease(EaseType.Linear);
        HOTween.To(imgBlackWallTop.transform, 0.3f * speedUp, parms);
		
		yield return new WaitForSeconds(0.5f*speedUp);


		ImgGhost.gameObject.SetActive(true);
		moveGhost();
		drawOneLine();
		
		yield return new WaitForSeconds(1f * speedUp);
		
        parms = new TweenParms().Prop("localPosition", new Vector3(-720, imgBlackWallTop.transform.localPosition.y, imgBlackWallTop.transform.localPosition.z)).Ease(EaseType.Linear);
        HOTween.To(imgBlackWallTop.transform, 0.5f * speedUp, parms);
		
		yield return new WaitForSeconds(0.5f * speedUp);
		
		isCountingTime = true;
		isMovingGhost = false;
	}
	
	IEnumerator randomGhost() {
		// Same sequence as buildLine, but with imgBlackWall, and the rung is drawn before the
		// ghost moves.
		imgBlackWall.transform.localPosition = new Vector3(720, imgBlackWall.transform.localPosition.y, imgBlackWall.transform.localPosition.z);
		TweenParms parms = new TweenParms().Prop("localPosition", new Vector3(0, imgBlackWall.transform.localPosition.y, imgBlackWall.transform.localPosition.z)).Ease(EaseType.Linear);
		HOTween.To(imgBlackWall.transform, 0.3f * speedUp, parms);
		
		yield return new WaitForSeconds(0.5f * speedUp);
		
		ImgGhost.gameObject.SetActive(true);
		drawOneLine();
		moveGhost();
		
		yield return new WaitForSeconds(1f * speedUp);
		
		parms = new TweenParms().Prop("localPosition", new Vector3(-720, imgBlackWall.transform.localPosition.y, imgBlackWall.transform.localPosition.z)).Ease(EaseType.Linear);
		HOTween.To(imgBlackWall.transform, 0.5f * speedUp, parms);
		
		yield return new WaitForSeconds(0.5f * speedUp);
		
		isCountingTime = true;
		isMovingGhost = false;
	}
	
	void nextStep() {
		// Each call moves the ghost one segment by retargeting the ImgGhost tween from its current
		// spot; TemGhostPos gets the target's world position and its localPosition becomes the
		// tween end.
		if (!isMovingGhost) {
			if (currentStep < Step.Length) {
				
				ImgGhost.enabled = false;
				ImgGhost.from = ImgGhost.transform.localPosition;
				
				// Vertical phase: the ghost moves down to this step on its own column; if a rung
				// touches that column here, the next call crosses it, otherwise the step is
				// finished.
				if (!isGoHLine) {
					ImgGhost.duration = moveTime * speedUp;
					switch(ghostPos) {
						case 0:
							TemGhostPos.transform.position = StepLeft[currentStep].transform.position;

							if (leftHLine[currentStep] == true) {
								isGoHLine = true;
							}
							else {
								currentStep++;
							}
							break;
						
						case 1:
							TemGhostPos.transform.position = StepMid[currentStep].transform.position;

							// The middle column touches both possible rungs of a step; drawOneLine
							// never places two rungs on one step, so at most one flag is set.
							if (leftHLine[currentStep] == true || rightHLine[currentStep] == true) {
								isGoHLine = true;
							}
							else {
								currentStep++;
							}
							break;
								
						case 2:
							TemGhostPos.transform.position = StepRight[currentStep].transform.position; 
							if (rightHLine[currentStep] == true) {
								isGoHLine = true;
							}
							else {
								currentStep++;
							}
							break;
						default:
							TemGhostPos.transform.position = StepLeft[currentStep].transform.position;

							if (leftHLine[currentStep] == true) {
								isGoHLine = true;
							}
							else {
								currentStep++;
							}
							break;
					}
				}
				else {
					// Horizontal phase, using moveTime2: a side column crosses to the middle, and
					// the middle crosses to whichever side holds the rung; the step is then
					// finished.
					ImgGhost.duration = moveTime2 * speedUp;
					switch(ghostPos) {
					case 0:
						TemGhostPos.transform.position = StepMid[currentStep].transform.position; 
						ghostPos = 1;
						break;
					case 1:
						if (leftHLine[currentStep] == true) {
							TemGhostPos.transform.position = StepLeft[currentStep].transform.position; 
							ghostPos = 0;
						}
						else if (rightHLine[currentStep] == true) {
							TemGhostPos.transform.position = StepRight[currentStep].transform.position; 
							ghostPos = 2;
						}
						break;
					case 2:
						TemGhostPos.transform.position = StepMid[currentStep].transform.position; 
						ghostPos = 1;
						break;
					default:
						TemGhostPos.transform.position = StepMid[currentStep].transform.position;
						ghostPos = 1;
						break;
					}
					currentStep ++;
					isGoHLine = false;
				}
				
				ImgGhost.to = TemGhostPos.transform.localPosition;
				ImgGhost.Reset();
				
				ImgGhost.enabled = true;
			}
			else if (currentStep == Step.Length) {
				ImgGhost.enabled = false;
				ImgGhost.from = ImgGhost.transform.localPosition;
				
				TemGhostPos.transform.position = endPos[ghostPos].transform.position;
				ImgGhost.to = TemGhostPos.transform.localPosition;
				ImgGhost.Reset();
				
				ImgGhost.enabled = true;
				
				currentStep ++;
			}
			else if (currentStep > Step.Length) {
				checkAns();
			}
		}
	}
	
	void drawOneLine() {
		// side 0 places the rung at StepLeft (columns 0–1) and side 1 at StepMid
		// (columns 1–2). stepIndex chooses the step.
		int side = Random.Range(0, 2);
		int stepIndex = Random.Range(0, Step.Length);
		
		// Keeps drawing random steps until it finds one without a rung.
		while(usedLine[stepIndex]) {
			stepIndex = Random.Range(0, Step.Length);
		}
		
		usedLine[stepIndex] = true;
		
		GameObject tempLine = (GameObject) Instantiate(prefabcommonLine);
		
		tempLine.transform.parent = Step[stepIndex].transform;
		tempLine.transform.localScale = prefabcommonLine.transform.localScale;
		// The rung grows in through its TweenScale, whose duration is shortened by speedUp.
		TweenScale tween = tempLine.GetComponent<TweenScale> ();
		tween.duration *= speedUp;
		tween.enabled = true;
		switch(side) {
		case 0:
				leftHLine[stepIndex] = true;
				tempLine.transform.position = StepLeft[stepIndex].transform.position;
				break;
		case 1:
				rightHLine[stepIndex] = true;
				tempLine.transform.position = StepMid[stepIndex].transform.position;
				break;
		default:
				leftHLine[stepIndex] = true;
				tempLine.transform.position = StepLeft[stepIndex].transform.position;
				break;
		}
	}
	
	void moveGhost() {
		// Snaps to the start of the previous column, then picks a new random column, possibly the
		// same one, and tweens there over 0.5 * speedUp.
		ImgGhost.transform.position = startPos[ghostPos].transform.position;
		isMovingGhost = true;
		ghostPos = Random.Range(0, 3);
		
		
		ImgGhost.enabled = false;
		ImgGhost.duration = 0.5f * speedUp;
		ImgGhost.from = ImgGhost.transform.localPosition;
		
		TemGhostPos.transform.position = startPos[ghostPos].transform.position;
		ImgGhost.to = TemGhostPos.transform.localPosition;
		ImgGhost.Reset();
		
		ImgGhost.enabled = true;
	}
	
	void checkAns() {
		isCountingTime = false;
		// ghostPos now holds the column the ghost reached at the bottom.
		if (ghostPos == choosingAns) {
			totalTimeSpent += waveTimeSpent;
			// wave counts from 0, so the game ends after wave maxWaveCount - 1, the tenth wave
			// with the default of 10.
			if (wave < maxWaveCount-1) {
                StartCoroutine(NewWave(false, false));
                isPlaying = false;
			}
			else {
				EndGame(false);
                isPlaying = false;
			}
		}
		else {
			hasFailed = true;
			// Outside arcade mode a wrong pick shows the fail message and then the dialog through
			// Failed; in arcade mode the game ends directly.
			if (!gameUtil.isArcadeMode) {
				SetInstantFailMessage(Localization.instance.Get("lv_Emoji_fail_1"));
				StartCoroutine(Failed());
			} else {
				EndGame(true);
                isPlaying = false;
			}
		}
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
		// A pick is accepted once per wave and only while the timer runs; it freezes the time used
		// for rating and scoring.
		if (isCountingTime && !isDraw) {
			choosingAns = num;
			isDraw = true;
			isCountingTime = false;
			nextStep();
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
		if (isPlaying || this.dialogOut.gameObject.activeSelf) {
			base.BtnReplayClicked();
		}
	}
	
	public override void RestartGame() {
		// Stops and rewinds every tween tagged "tween" and all coroutines before the base reset,
		// then destroys every object tagged "clone".
		stopAllTween();
		resetAllTween();
		StopAllCoroutines();
		
		base.RestartGame ();
		destroyClone ();

		randomInt = Random.Range(1, 9999);
		
		isPlaying = false;
		isCountingTime = false;
		hasFailed = false;
		
		totalTimeSpent = 0f;
		waveTimeSpent = 0f;
		wave = 0;
		speedUp = 1f;
		
		lblTimer1.text = string.Format("{0:D4}", (int)(waveTimeSpent / randomInt));
		
		currentStep = 0;
		
		// ghostPos must be set here, because moveGhost first snaps the ghost to
		// startPos[ghostPos].
		ghostPos = Random.Range(0, 3);
		ImgGhost.transform.position = startPos[ghostPos].transform.position;
		ImgGhost.gameObject.SetActive(false);
		isMovingGhost = false;
		
		for (int i = 0; i < Step.Length; ++i) {
			leftHLine[i] = false;
			rightHLine[i] = false;
			usedLine[i] = false;
		}
		
		isGoHLine = false;
		imgBlackWall.transform.localPosition = new Vector3(720, imgBlackWall.transform.localPosition.y, imgBlackWall.transform.localPosition.z);
        imgBlackWallTop.transform.localPosition = new Vector3(720, imgBlackWallTop.transform.localPosition.y, imgBlackWallTop.transform.localPosition.z);
		
		choosingAns = 0;
		isDraw = false;
	}
	
	protected override int CalculateWaveScore() {
		int rating = 0;
		// Thresholds grow with the wave: in wave 0 a time under 0.4 s rates 1 and under 0.6 s
		// rates 2; in wave 2 the limits are 1.2 s and 1.8 s; anything slower rates 0.
		if (waveTimeSpent < 0.4f * (wave+1) * randomInt) {
			rating = 1;
		}
		else if (waveTimeSpent < 0.6f * (wave+1) * randomInt) {
			rating = 2;
		}
		return rating;
	}
	
	protected override void NewWaveAfterShowingScore() {
		isPlaying = true;
		wave++;
		isCountingTime = false;
		waveTimeSpent = 0f;
		lblTimer1.text = string.Format("{0:D4}", (int)(waveTimeSpent / randomInt));
		
		hasFailed = false;
		// Each wave runs 10% faster: speedUp goes 1, 0.9, 0.81 and so on.
		speedUp *= 0.9f;
		currentStep = 0;
		isGoHLine = false;
		choosingAns = 0;
		isDraw = false;
		isMovingGhost = false;
		
		// Picks between the two wall animations with even odds.
		switch(Random.Range(0, 2)) {
			case 0: StartCoroutine(buildLine());
				break;
			case 1: StartCoroutine(randomGhost());
				break;
		default: StartCoroutine(buildLine());
			break;
		}
	}
	
	protected override void SetScore() {
		if (!hasFailed) {
			// The unscaled total seconds are truncated to hundredths, multiplied by 1000 and
			// divided by maxWaveCount: a total of 12.345 s becomes 12.34, then 12340 / 10 = 1234
			// ms average per wave.
			gameUtil.gameScore = (int) (((totalTimeSpent/randomInt-(float)(totalTimeSpent/randomInt % 0.01))*1000)/maxWaveCount);
			gameUtil.checkScoreHackForTimer2((int)gameUtil.gameScore, totalTimeSpent, randomInt, maxWaveCount);
		}
		else {
			// A failed run gets the fixed score 9999.
			gameUtil.gameScore = 9999;
		}
	}
	
	IEnumerator Failed() {
		FailGame();
		
		isPlaying = false;
		SetScore();
		
		yield return new WaitForSeconds(0.5f);
		
		dialogOut.gameObject.SetActive(true);
		// Stops all coroutines, including this one, once the dialog is shown.
		StopAllCoroutines();
		
	}
	
	private void resetAllTween() {
		// Only objects tagged "tween" are rewound, and each may carry any of the three tween
		// types.
		GameObject[] g = GameObject.FindGameObjectsWithTag("tween");
		foreach(GameObject g2 in g) {
			TweenPosition t = g2.GetComponent<TweenPosition>();
			if(t) {
				t.Reset();
			}
			TweenRotation t2 = g2.GetComponent<TweenRotation>();
			if(t2) {
				t2.Reset();
			}
			TweenTransform t3 = g2.GetComponent<TweenTransform>();
			if(t3) {
				t3.Reset();
			}
		}
	}
	
	private void stopAllTween() {
		GameObject[] g = GameObject.FindGameObjectsWithTag("tween");
		foreach(GameObject g2 in g) {
			TweenPosition t = g2.GetComponent<TweenPosition>();
			if(t) {
				t.enabled = false;
			}
			TweenRotation t2 = g2.GetComponent<TweenRotation>();
			if(t2) {
				t2.enabled = false;
			}
			TweenTransform t3 = g2.GetComponent<TweenTransform>();
			if(t3) {
				t3.enabled = false;
			}
		}
	}
	
	private void destroyClone() {
		GameObject[] g = GameObject.FindGameObjectsWithTag("clone");
		foreach(GameObject g2 in g) {
			Destroy(g2);
		}
	}
	
	
	void ShuffleArray(int[] array) {
		// Swaps each position with a random position at or after it (the integer upper bound is
		// exclusive), which shuffles the array uniformly in place.
		for (int i = 0; i < array.Length; i++) {
			int temp = array[i];
			int randomIndex = Random.Range(i, array.Length);
			array[i] = array[randomIndex];
			array[randomIndex] = temp;
		}
	}
}
