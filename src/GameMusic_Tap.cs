/*
 * Runs a falling-notes tapping game: RestartGame fills 200 steps with random codes from 0 to 7 and
 * resets lives, score and the list position. StartGame then places the notes and starts a
 * self-repeating coroutine that moves the note list down. Each trigger hit costs one life and adds
 * a zero to the running average score. When life drops below zero, Update starts the fail sequence
 * once, and hasFailed stops the next movement step. The game ends as finished once the list has
 * moved far enough down.
 */
using UnityEngine;
using System;
using System.Collections;
using Holoville.HOTween;
using Facebook.Unity;


public class GameMusic_Tap : GameBase
{
	public UILabel lblLife;
	public UILabel lblScore;
	private bool hasFailed;
	
	public GameObject redPrefab;
	public GameObject greenPrefab;
	public GameObject bluePrefab;
	public Vector3 scalePrefab;
	public Transform posRed;
	public Transform posGreen;
	public Transform posBlue;
	public GameObject posBlackLine;
	
	private int[] musicPatterns;
	/// <summary>
	/// The number of note rows; each row sits shiftY (300) units above the one before it.
	/// </summary>
	private int maxStep = 200;
	public GameObject patternsList;
	private Vector3 vtPatternsListOriginal;
	private int step;
	private float shiftY = 300f;
	private float movingY = 100f;
	private float movingSpeed= 0.2f;
	
	private int life;
	private int maxLife = 30;
	
	private int score;
	private int percentage;
	private int numOfDestroyObj;
	

	protected override void Start()
	{
		base.Start();
		// The pattern array is allocated once here; every RestartGame refills it in place.
		musicPatterns = new int [maxStep];
		vtPatternsListOriginal = patternsList.transform.localPosition;
		RestartGame();
	}
	
	protected override void StartGame()
	{
		drawPatterns();
		StartCoroutine(movePatternsList());
		isPlaying = true;
	}
	
	void Update()
	{
		// With maxLife at 30, the fail comes on the 31st hit; hasFailed keeps it from starting
		// again.
		if (life < 0 && hasFailed == false)
		{
			SetInstantFailMessage("Keeping press all the tap before lost all the lifes.");
			StartCoroutine(Failed());
			hasFailed = true;
		}
	}
	
	private void drawPatterns()
	{
		GameObject redNote;
		GameObject greenNote;
		GameObject blueNote;
		var vt3r = posRed.localPosition;
		var vt3g = posGreen.localPosition;
		var vt3b = posBlue.localPosition;
		
		// Code 0 leaves the row empty, 1 to 3 place one red, green or blue note, 4 to 6 place a
		// pair, and 7 places all three. Every row advances the y position whether it is empty or
		// not.
		for(var i=0; i<musicPatterns.Length; i++)
		{
			switch(musicPatterns[i])
			{
			case 0: //nothing
				break;
			case 1: //draw red
				redNote = Instantiate(redPrefab);
				redNote.transform.parent = patternsList.transform;
				redNote.transform.localScale = scalePrefab;
				redNote.transform.localPosition = vt3r;
				break;
			case 2: //draw green	
				greenNote = Instantiate(greenPrefab);
				greenNote.transform.parent = patternsList.transform;
				greenNote.transform.localScale = scalePrefab;
				greenNote.transform.localPosition = vt3g;
				break;
			case 3: //draw blue	
				blueNote = Instantiate(bluePrefab);
				blueNote.transform.parent = patternsList.transform;
				blueNote.transform.localScale = scalePrefab;
				blueNote.transform.localPosition = vt3b;
				break;
			case 4: //draw red and green
				redNote = Instantiate(redPrefab);
				redNote.transform.parent = patternsList.transform;
				redNote.transform.localScale = scalePrefab;
				redNote.transform.localPosition = vt3r;
				greenNote = Instantiate(greenPrefab);
				greenNote.transform.parent = patternsList.transform;
				greenNote.transform.localScale = scalePrefab;
				greenNote.transform.localPosition = vt3g;
				break;
			case 5: //draw green and blue
				greenNote = Instantiate(greenPrefab);
				greenNote.transform.parent = patternsList.transform;
				greenNote.transform.localScale = scalePrefab;
				greenNote.transform.localPosition = vt3g;
				blueNote = Instantiate(bluePrefab);
				blueNote.transform.parent = patternsList.transform;
				blueNote.transform.localScale = scalePrefab;
				blueNote.transform.localPosition = vt3b;
				break;
			case 6: //draw red and blue
				redNote = Instantiate(redPrefab);
				redNote.transform.parent = patternsList.transform;
				redNote.transform.localScale = scalePrefab;
				redNote.transform.localPosition = vt3r;
				blueNote = Instantiate(bluePrefab);
				blueNote.transform.parent = patternsList.transform;
				blueNote.transform.localScale = scalePrefab;
				blueNote.transform.localPosition = vt3b;	
				break;
			case 7: //draw red,green and blue
				redNote = Instantiate(redPrefab);
				redNote.transform.parent = patternsList.transform;
				redNote.transform.localScale = scalePrefab;
				redNote.transform.localPosition = vt3r;
				greenNote = Instantiate(greenPrefab);
				greenNote.transform.parent = patternsList.transform;
				greenNote.transform.localScale = scalePrefab;
				greenNote.transform.localPosition = vt3g;
				blueNote = Instantiate(bluePrefab);
				blueNote.transform.parent = patternsList.transform;
				blueNote.transform.localScale = scalePrefab;
				blueNote.transform.localPosition = vt3b;
				break;
			default:
				break;
			}
			vt3r.y += shiftY;
			vt3g.y += shiftY;
			vt3b.y += shiftY;
			step++;
		}
	}
	
	/// <summary>
	/// Each call moves the list down 100 units over movingSpeed seconds, waits that long, then
	/// either ends or starts itself again; at the defaults a row passes every 0.6 seconds. It
	/// checks hasFailed only on entry, so a fail takes effect on the next step.
	/// </summary>
	protected virtual IEnumerator movePatternsList()
	{
		if (hasFailed == false)
		{
			var vt3 = patternsList.transform.localPosition;
			vt3.y -= movingY;
			TweenPosition tween = TweenPosition.Begin(patternsList, movingSpeed, vt3);
			tween.method = UITweener.Method.Linear;
			tween.ignoreTimeScale = false;
			yield return new WaitForSeconds (movingSpeed);
			// The game ends once the list's y is below -300*200 - 300 = -60300.
			if (patternsList.transform.localPosition.y < -1f * shiftY * maxStep - shiftY)
			{
				EndGame(true);
				isPlaying = false;
			}
			else
			{
				StartCoroutine(movePatternsList());
			}
		}
	}
	
	/// <summary>
	/// Sets how many seconds each 100-unit move takes; RestartGame puts it back to 0.2.
	/// </summary>
	public void setMovingSpeed(float f)
	{
		movingSpeed = f;
	}
	
	/// <summary>
	/// Gives the 1-based row index that has reached the black line, or 0 when the list is still
	/// above it; for example, a list at y = -650 with the line at 0 gives 650/300 + 1 = 3.17, which
	/// truncates to 3.
	/// </summary>
	public int getStep()
	{
		if(patternsList.transform.localPosition.y > posBlackLine.transform.localPosition.y)
		{
			return 0;
		}
		return (int)((patternsList.transform.localPosition.y - posBlackLine.transform.localPosition.y)/shiftY*-1f+1f);
	}
	

	void OnTriggerEnter(Collider other)
	{
		// Each collision counts as a missed note: it costs one life and adds a score of 0 to the
		// average. The label never shows a value below 0.
		life--;
		totalScore(0);
		if( life >= 0)
		{
			lblLife.text = life.ToString();
		}
		else
		{
			lblLife.text = "0";
		}
	}
	
	public void totalScore(int s)
	{
		numOfDestroyObj++;
		score += s;
		// Integer average of all scores so far, truncated; for example, 250 over 3 notes shows 83.
		percentage = score/numOfDestroyObj;
		lblScore.text = percentage.ToString();
	}
	
	//redMasterColor button clicked
	void BtnRedClicked()
	{
		BtnClicked(0);
	}
	//greenMasterColor button clicked
	void BtnGreenClicked()
	{
		BtnClicked(1);
	}
	//blueMasterColor button clicked
	void BtnBlueClicked()
	{
		BtnClicked(2);
	}
	void BtnClicked(int num)
	{
		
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

	}
	
	public override void BtnReplayClicked()
	{
		// The base handler always runs; the board is rebuilt only when a game is in progress,
		// after its tweens are stopped.
		base.BtnReplayClicked();
		if (isPlaying)
		{
			stopAllTween();
			RestartGame();
		}
	}
	
	public override void RestartGame()
	{
		// Stopping coroutines first ends any movePatternsList loop before the list is moved back
		// to where it started.
		StopAllCoroutines();
		base.RestartGame();
		
		isPlaying = false;
		destroyClone();
		
		MT_BlackLine bl = posBlackLine.GetComponent<MT_BlackLine>();
		bl.restartGame();
		for(var i=0; i < maxStep; i++)
		{
			// The integer Range excludes 8, so the codes run from 0 to 7.
			musicPatterns[i] = UnityEngine.Random.Range(0, 8);
		}
		step = 0;
		
		life = maxLife;
		lblLife.text = life.ToString();
		
		numOfDestroyObj = 0;
		score = 0;
		percentage = 0;
		lblScore.text = "0";
		hasFailed = false;
		
		movingY = 100f;
		movingSpeed = 0.2f;
		
		patternsList.transform.localPosition = vtPatternsListOriginal;
	}

	protected override void SetScore()
	{
		// The final score is the average shown on the label.
		gameUtil.gameScore = percentage;
	}
	
	private IEnumerator Failed ()
	{
		isPlaying = false;
		SetScore();
		yield return new WaitForSeconds(0.5f);
		// The dialog opens half a second after the fail; the movement loop has already been
		// stopped by hasFailed.
		dialogOut.gameObject.SetActive (true);
	}
	
	void destroyClone()
	{
		var objs = GameObject.FindGameObjectsWithTag("clone");
		foreach(var obj in objs){
			Destroy(obj);
		}
	}
	
	void stopAllTween()
	{
		var gos = GameObject.FindGameObjectsWithTag("tween");
		foreach(var go in gos){
			var goTweenPosition = go.GetComponent<TweenPosition>();
			if(goTweenPosition) {
				goTweenPosition.enabled = false;
			}
			var goTweenRotation = go.GetComponent<TweenRotation>();
			if(goTweenRotation) {
				goTweenRotation.enabled = false;
			}
			var goTweenTransform = go.GetComponent<TweenTransform>();
			if(goTweenTransform) {
				goTweenTransform.enabled = false;
			}
		}
	}
}
