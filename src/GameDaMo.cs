/*
 * Runs a colour-matching brick game. Start builds seven colour patterns and then restarts. Each
 * wave takes bricks from a reserved pool and stacks each one 100 above the last, with colours from
 * that wave's pattern. The player presses red (0) or green (1) to match the bottom brick. A
 * correct press destroys it and slides the stack down one slot. A wrong press flashes the bricks
 * and locks input for 0.6 s. When no bricks remain, the wave's time is added to the total, and
 * after the seventh wave the game ends with that total as the score.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class GameDaMo : GameBase {
	
	public GameObject brickPrefab;
	public GameObject bricksParent;
	
	public GameObject imgCross;
	
	public GameObject imgShadow;

	public DM_Brick[] bricksReserved;
	
	List<DM_Brick> bricks;
	List<DM_Brick> bricksInactive;
	
	bool isCountingTime;
	bool canHit = true;
	
	public GameObject imgArrow;

	public AudioClip audioHitCorrectBlue;
	public AudioClip audioHitCorrectGreen;
	public AudioClip audioHitCorrectRed;
	
	public AudioClip audioHitWrong;
	
	float[] brickPosYs;
	float brickParentPosY;
	
	float totalTimeSpent;
	float waveTimeSpent;
	
	int brickIndex;

	int[][] patterns;

	int randomInt;

	int maxWaveCount = 7;

	protected override void Start () {
		base.Start ();

		patterns = new int[maxWaveCount][];
		patterns[0] = new int[] {0, 0, 1, 1};
		patterns[1] = new int[] {0, 0, 0, 1, 1, 1};
		patterns[2] = new int[] {0, 0, 1, 1, 0, 0, 1, 1};
		patterns[3] = new int[] {0, 0, 1, 0, 0, 1};
		patterns[4] = new int[] {1, 1, 1};
		patterns[5] = new int[] {0, 0, 0, 0, 0, 1};
		patterns[6] = new int[] {1, 0, 1, 0, 1, 0, 1};

		// Only the first entry is read, as the bottom slot. Every later brick is placed 100 above
		// the previous one.
		brickPosYs = new float[] {-205f, -105f, -5f, 95f, 195f, 295f, 395f, 495f};

		RestartGame();
	}
	
	void Update () {
		if (isCountingTime) {
			// Time is stored multiplied by randomInt and divided back whenever it is shown or
			// scored. The cap keeps the displayed value just under 100 seconds.
			waveTimeSpent += Time.deltaTime * randomInt;
			
			UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent / randomInt);
			
			if (waveTimeSpent >= 99.9999f * randomInt) {
				waveTimeSpent = 99.9999f * randomInt;
				
				UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent / randomInt);
			}
		}
	}
	
	protected override void StartGame () {
		isCountingTime = true;
		isPlaying = true;
	}
	
	void AddABrick () {
		// Bricks are reused from the front of the inactive pool. The call does nothing once the
		// wave's pattern is used up or the pool is empty.
		if (brickIndex < patterns[currentWave].Length && bricksInactive != null && bricksInactive.Count > 0) {
			DM_Brick brick = bricksInactive[0];
			bricksInactive.RemoveAt(0);
			
			brick.transform.localScale = new Vector3(360f, 110f, 1f);

			float posY = 0f;
			
			if (bricks.Count == 0)
				posY = brickPosYs[0];
			else {
				DM_Brick brickPrev = bricks[bricks.Count - 1];
				posY = brickPrev.transform.localPosition.y + 100f;
			}

			brick.transform.localPosition = new Vector3(0f, posY, 0f);
			int colour = patterns[currentWave][brickIndex];
			brickIndex++;
				
			brick.Colour = colour;
			
			bricks.Add(brick);
		}
	}

	void BtnRedClicked () {
		BtnClicked(0);
	}

	void BtnGreenClicked () {
		BtnClicked(1);
	}
	
	void BtnClicked (int colour) {
		// canHit stays false for 0.6 s after a wrong press, until CanHitLater or a restart sets it
		// back.
		if (isCountingTime && canHit) {
			if (bricks[0].Colour == colour)
				HitCorrect(colour);
			else
				HitWrong();
		}
	}

	void HitCorrect (int colour) {

		if(colour == 1)
		audioUtil.PlaySoundEffect(audioHitCorrectGreen);
		else if(colour == 2)
		audioUtil.PlaySoundEffect(audioHitCorrectBlue);
		else 
			audioUtil.PlaySoundEffect(audioHitCorrectRed);


		DM_Brick brickDestroyed = bricks[0];
		bricks.RemoveAt(0);
		brickDestroyed.DestroyMe(this);

		if (brickIndex < patterns[currentWave].Length) {
			AddABrick();
		}
		
		// The 100 step matches the brick spacing, so the next brick tweens into the bottom slot
		// over 0.05 s.
		brickParentPosY -= 100f;
		
		Vector3 posTemp = bricksParent.transform.localPosition;
		posTemp.y = brickParentPosY;
		
		TweenPosition.Begin(bricksParent, 0.05f, posTemp);
		
		if (bricks.Count < 1) {
			isCountingTime = false;
			
			totalTimeSpent += waveTimeSpent;
			imgShadow.SetActive(false);
			imgArrow.SetActive(false);
			
			
			// Waves 0 to 5 lead to another wave; finishing wave 6 ends the game.
			if (currentWave < maxWaveCount - 1) {
				StartCoroutine(NewWave(false, false));
				isPlaying = false;
			}
			else {
				EndGame(false);     
				isPlaying = false;
			}
		}
	}
	
	public override void RestartGame () {
		CleanGame();
		StopAllCoroutines();
		
		// The int overload excludes the maximum, so randomInt lies in 1..9998 and is never zero
		// for the divisions below.
		randomInt = Random.Range(1, 9999);
		
		isPlaying = false;
		totalTimeSpent = 0f;
		waveTimeSpent = 0f * randomInt;
		
		brickParentPosY = 0f;
		
		currentWave = 0;
		
		brickIndex = 0;
		
		isCountingTime = false;
		
		// StopAllCoroutines above also stops CanHitLater, so its unlock is done here.
		canHit = true;
		imgCross.SetActive(false);
		
		bricksParent.transform.localPosition = new Vector3(bricksParent.transform.localPosition.x, 0f, bricksParent.transform.localPosition.z);
		
		UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent / randomInt);
			
		bricks = new List<DM_Brick>();

		bricksInactive = new List<DM_Brick>();
		
		for (int i = 0; i < bricksReserved.Length; i++) {
			bricksInactive.Add(bricksReserved[i]);
		}

		// Eight calls cover the longest pattern (eight entries), as long as the pool holds enough
		// bricks. Once brickIndex reaches a pattern's length, the extra calls return at once.
		AddABrick();

		imgShadow.SetActive(true);
		AddABrick();
		AddABrick();
		AddABrick();
		AddABrick();
		AddABrick();
		AddABrick();
		AddABrick();
		
		base.RestartGame();
	}
	
	#region Calculate Wave Score
	protected override int CalculateWaveScore () {
		int patternLength = patterns[currentWave].Length;
		
		int waveScore = 0;

		// Limits scale with pattern length at 0.22 s and 0.27 s per brick. For pattern 0 (four
		// bricks), under 0.88 s scores 1, under 1.08 s scores 2, and anything slower scores 0.
		if (waveTimeSpent < 0.22f * patternLength * randomInt) {
			waveScore = 1;
		} else if (waveTimeSpent < 0.27f * patternLength * randomInt) {
			waveScore = 2;
		}

		return waveScore;
	}
	
	protected override void NewWaveAfterShowingScore () {
		isPlaying = true;
		brickIndex = 0;
		currentWave++;
		brickParentPosY = 0f;
		bricksParent.transform.localPosition = Vector3.zero;
		AddABrick();
		
		imgShadow.SetActive(true);
		imgArrow.SetActive(true);
		AddABrick();
		AddABrick();
		AddABrick();
		AddABrick();
		AddABrick();
		AddABrick();
		AddABrick();
		
		isCountingTime = true;
		
		waveTimeSpent = 0f * randomInt;
	}
	#endregion

	void HitWrong () {

		audioUtil.PlaySoundEffect(audioHitWrong);

		canHit = false;
		
		foreach (DM_Brick brick in bricks) {
			brick.Flash();
		}
		
		imgCross.SetActive(true);
		
		Vector3 tempScale = imgCross.gameObject.transform.localScale;
		
		imgCross.gameObject.transform.localScale = new Vector3(tempScale.x * 0.8f, tempScale.y * 0.8f, 1f);
		
		TweenParms parms = new TweenParms();
		parms.Prop("localScale", new Vector3(tempScale.x * 1.2f, tempScale.y * 1.2f, 1f)).Ease(EaseType.Linear);
		
		HOTween.To(imgCross.gameObject.transform, 0.1f, parms);
		
		parms = new TweenParms();
		parms.Prop("localScale", new Vector3(tempScale.x, tempScale.y, 1f)).Ease(EaseType.Linear).Delay(0.1f);
		
		HOTween.To(imgCross.gameObject.transform, 0.1f, parms);
		
		StartCoroutine(CanHitLater());
	}
	
	public override void CleanGame () {
		if (bricks != null && bricks.Count > 0) {
			int bricksCount = bricks.Count;

			// The i-- and i++ cancel, so the index stays 0 while bricksCount counts down.
			// DestroyMe is called on bricks[0] as many times as the list held at the start.
			for (int i = 0; i < bricksCount;i--, bricksCount--, i++) {
				bricks[i].DestroyMe(this);
			}
		}
	}
	
	IEnumerator CanHitLater () {
		yield return new WaitForSeconds(0.6f);
		
		canHit = true;
		imgCross.SetActive(false);
	}

	#region Set Score
	protected override void SetScore () {

		// The score is the total seconds spent across all completed waves.
		gameUtil.gameScore = (totalTimeSpent / randomInt) ;

		gameUtil.checkScoreHackForTimer1(gameUtil.gameScore, totalTimeSpent, randomInt, 0);
	}
	#endregion
	/// <summary>
	/// Returns the brick to the pool so a later AddABrick can reuse it.
	/// </summary>
	public void RemoveBrick (DM_Brick brick) {
		bricks.Remove(brick);
		bricksInactive.Add(brick);
	}
	
	public override void BtnPauseClicked () {
		if (isPlaying) {
			base.BtnPauseClicked();
		}
	}
	
	public override void BtnReplayClicked () {
		if (isPlaying || dialogOut.gameObject.activeSelf) {
			base.BtnReplayClicked();
		}
	}
}
