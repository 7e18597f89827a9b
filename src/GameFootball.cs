/*
 * Runs a catching game: balls fly up from the bottom in waves while the player drags a goalkeeper
 * sideways, and a ball is caught if it crosses the goalkeeper's band close enough to his x
 * position. Update starts the drag when btnSlide is pressed and, while playing, checks catches and
 * fires balls each frame. FireABall takes balls from a pool that RestartGame fills, and RemoveBall
 * returns them, counting uncaught ones as misses. Three misses end the game; an empty active list
 * starts NextWave, which enlarges the next wave and shrinks the goalkeeper.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;



public class GameFootball : GameBase {

	public Camera mainCamera;
	public UILabel lblWaveSpeedMsg;
	public GameObject[] imgLifes;
	public GameObject goalkeeper;
	public GameObject imgGoalkeeper;
	public GameObject btnSlide;
	public FB_Ball[] ballsReserved;
	public AudioClip audioBounce;
	public AudioClip audioOuOh;
	public GameObject tutorial;

    private bool isDisplayingTutorial = true;
    private bool canStart = false;
    private Ray ray;
	private RaycastHit raycastHit;

	private List<FB_Ball> balls;
	private FB_Ball lastBall;
	private int waveBallCount;
	private int nextWaveBallCount;
	private int waveAddBallCount = 5;
	private int catchedCount;
	private int missedCount;
	
	private float xDiffLeft;
	private float xDiffRight;
	
	private Vector3 clickPosition;
	private float goalkeepPosY;
	private float goalkeepPosZ;

	private float scaleSize = 0.9f;
	private float currentScaleSize = 1.0f;

	private Vector3 goalKeeperScaleOri;

	private WaitForSeconds wait;

	List<FB_Ball> ballsInactive;

	int randomInt;
	// Use this for initialization
	protected override void Start () {
		base.Start();

		// Enlarges the goalkeeper image by 1.5 on x and y; this enlarged scale is the size
		// RestartGame restores.
		imgGoalkeeper.transform.localScale = new Vector3(imgGoalkeeper.transform.localScale.x*1.5f,imgGoalkeeper.transform.localScale.y*1.5f,imgGoalkeeper.transform.localScale.z);

		goalKeeperScaleOri = imgGoalkeeper.transform.localScale;
		
		balls = new List<FB_Ball>();
		
		// The catch half-width is half the image's x scale at this point; CheckBallCatch accepts a
		// ball whose x offset from the goalkeeper lies strictly inside (-half, +half).
		xDiffRight = imgGoalkeeper.transform.localScale.x/2;
		xDiffLeft = xDiffRight * -1;
		goalkeepPosY = goalkeeper.transform.localPosition.y;
		goalkeepPosZ = goalkeeper.transform.localPosition.z;
		
		lblTimer2.gameObject.SetActive(false);
		imgTimerBar.transform.localPosition = new Vector3(-137, imgTimerBar.transform.localPosition.y, imgTimerBar.transform.localPosition.z);

		// A zero-second wait makes DragGoalkeeper resume on a later frame, so the goalkeeper
		// follows the pointer frame by frame while the button is held.
		wait = new WaitForSeconds(0.0f);
		
		RestartGame();
	}
	
	protected override void StartGame() {
		nextWaveBallCount = waveBallCount;
		isPlaying = true;
	}
	
	public override void RestartGame() {
		
		CleanGame();
		
		StopAllCoroutines();
		
		isPlaying = false;

		// Integer Random.Range excludes its upper bound, so the factor is 1..9998; catchedCount
		// and missedCount are stored multiplied by it and divided by it wherever they are read.
		randomInt = Random.Range(1, 9999);
		
		lblTimer1.text = "000"; 
		
		ballsInactive = new List<FB_Ball>();
        for (int i = 0; i < ballsReserved.Length; ++i)
        {
            ballsInactive.Add(ballsReserved[i]);
        }
		
		base.RestartGame();
		
		lastBall = null;
		currentWave = 0;
		waveBallCount = 5;
		waveAddBallCount = 5;
		catchedCount = 0 * randomInt;
		missedCount = 0 * randomInt;

		
		for (int i = 0; i < imgLifes.Length; ++i) {
			imgLifes[i].SetActive(true);
		}

		currentScaleSize = 1.0f;
		imgGoalkeeper.transform.localScale = goalKeeperScaleOri;

        tutorial.SetActive(true);
        isDisplayingTutorial = true;
        canStart = false;
	}
	
	void Update() {
		
		if (Input.GetMouseButtonDown(0)) {
			// Only hits within 15 units along the camera ray count; a press on btnSlide dismisses
			// the tutorial once, enables play and starts a drag that ends on release.
			ray = mainCamera.ScreenPointToRay(Input.mousePosition);
			
			if(Physics.Raycast (ray, out raycastHit, 15)) {
				GameObject hitObject = raycastHit.transform.gameObject;
				
				if (hitObject.Equals(btnSlide)) {                    
                    if (isDisplayingTutorial)
                    {
                        tutorial.SetActive(false);
                        isDisplayingTutorial = false;
                    }
                    canStart = true;
					StartCoroutine(DragGoalkeeper());
				}
			}
		}
		
		// Play stops once three misses are recorded, which is 3 * randomInt in scaled units.
		if (isPlaying && missedCount < 3 * randomInt && canStart) {
			CheckBallCatch();
			
			// A ball is fired when none has been fired this wave, or once the previous one has
			// risen above y -115, 300 units above the -415 launch height, which spaces the balls
			// out.
			if (lastBall == null) {
				FireABall();
			}
			else if (lastBall.transform.localPosition.y > -115) {
				FireABall();
			}
		}
	}
	
	IEnumerator DragGoalkeeper() {
		while (Input.GetMouseButton(0)) {
			SlideGoalkeeper(Input.mousePosition);
			yield return wait;
		}
	}
	
	void SlideGoalkeeper(Vector3 mousePos) {
		
		// The screen point goes to world space and then into this object's local space to match
		// goalkeeper.localPosition; only x is used, clamped to [-205, 205], while y and z keep
		// their Start values.
		clickPosition = mainCamera.ScreenToWorldPoint(mousePos);
		clickPosition = transform.InverseTransformPoint(clickPosition);
		
		if (clickPosition.x < -205) {
			clickPosition.x = -205;
		}
		else if (clickPosition.x > 205) {
			clickPosition.x = 205;
		}
		
		goalkeeper.transform.localPosition = new Vector3(clickPosition.x, goalkeepPosY, goalkeepPosZ);
	}
	
	void CheckBallCatch() {
		FB_Ball ball;
		Vector3 ballPosition;
		float xDiff = 0f;

		// A ball counts only while it is uncaught and its y is strictly between 240 and 310; the
		// break limits catching to one ball per frame.
		for (int i = 0; i < balls.Count; ++i) {
			ball = balls[i];
			if (!ball.IsCatch) {
				ballPosition = ball.transform.localPosition;
				if (ballPosition.y > 240 && ballPosition.y < 310) {
					xDiff = ballPosition.x - goalkeeper.transform.localPosition.x; 
					if (xDiff > xDiffLeft && xDiff < xDiffRight) {
						CatchedABall(ball);
						break;
					}
				}
			}
		}
	}
	
	void CatchedABall(FB_Ball ball) {
		audioUtil.PlaySoundEffect (audioBounce);
		TweenParms tweenOptions = new TweenParms().Prop("localPosition", new Vector3(30, 0, 0));
		HOTween.Shake(imgGoalkeeper.transform, 0.08f, tweenOptions, 0.1f, 0.12f);
		
		ball.Catched();
		catchedCount += 1 * randomInt;
		
		// Divides out randomInt and pads to three digits, so 7 catches shows "007"; the counter is
		// nudged to x -40 and MoveBackCounter returns it to 0 after 0.12 s.
		lblTimer1.text = string.Format("{0:D3}", catchedCount / randomInt);	
		TweenPosition tween = TweenPosition.Begin(timer, 0.1f, new Vector3(-40, timer.transform.localPosition.y, timer.transform.localPosition.z));
		tween.method = UITweener.Method.EaseOut;
		
		StartCoroutine(MoveBackCounter());
	}
	
	IEnumerator MoveBackCounter() {
		yield return new WaitForSeconds(0.12f);
		
		TweenPosition tween = TweenPosition.Begin(timer, 0.1f, new Vector3(0, timer.transform.localPosition.y, timer.transform.localPosition.z));
		tween.method = UITweener.Method.EaseOut;
	}
	
	IEnumerator NextWave() {
		isPlaying = false;
		
		// Wave sizes grow by a rising step: starting from 5 with step 5, the following waves hold
		// 10, 20, 35 and 55 balls.
		nextWaveBallCount += waveAddBallCount;
		waveAddBallCount += 5;
		waveBallCount = nextWaveBallCount;
		
		yield return new WaitForSeconds(0.3f);

		Localization loc = Localization.instance;
		// currentWave is incremented only later, so currentWave + 2 is the 1-based number of the
		// wave about to start.
		lblWaveSpeedMsg.text = loc.Get("GameFootball_LblWaveMsg") + " " + (currentWave + 2);
		
		lblWaveSpeedMsg.transform.localPosition = new Vector3(lblWaveSpeedMsg.transform.localPosition.x, lblWaveSpeedMsg.transform.localPosition.y, 0);
		
		yield return new WaitForSeconds(0.5f);
		
		lblWaveSpeedMsg.transform.localPosition = new Vector3(lblWaveSpeedMsg.transform.localPosition.x, lblWaveSpeedMsg.transform.localPosition.y, 10);
		
		lastBall = null;
		currentWave++;
		isPlaying = true;
		
		// Only the first six wave changes shrink the goalkeeper image and the new balls by 0.9
		// each, down to 0.9^6 ≈ 0.53 of the start size.
		if (currentWave <= 6) {
			currentScaleSize *= scaleSize;
			imgGoalkeeper.transform.localScale = new Vector3(imgGoalkeeper.transform.localScale.x * scaleSize, imgGoalkeeper.transform.localScale.y * scaleSize, imgGoalkeeper.transform.localScale.z);
		}
	}
	
	void FireABall() {
		if (waveBallCount > 0) {
			// With an empty pool the shot is skipped and lastBall is unchanged, so Update tries
			// again on the next frame.
			if(ballsInactive==null || ballsInactive.Count <= 0) {
				return;
			}
			
			FB_Ball ball = ballsInactive[0];
			ballsInactive.RemoveAt(0);
			
			ball.transform.localScale = new Vector3(60 * currentScaleSize, 60 * currentScaleSize, 1);
			ball.transform.localPosition = new Vector3(Random.Range(-220, 220), -415, 0);	
			balls.Add(ball);

			// for NextWave considerations
			lastBall = ball;
			
			waveBallCount--;
			
			ball.Activate(this, currentWave);
		}
	}
	
	public void RemoveBall(FB_Ball ball) {
		bool hasFailed = false;
		if (!ball.IsCatch) {
			missedCount += 1 * randomInt;
			audioUtil.PlaySoundEffect (audioOuOh);
			// missedCount == 3 gameover
			
			int checkNum = 3 - missedCount / randomInt;
			if (checkNum < 0)
			{
				checkNum = 0;
			}

			// Lives are hidden from the highest index down: misses 1, 2 and 3 hide imgLifes[2],
			// [1] and [0], so imgLifes needs at least three entries.
			if (3 - missedCount / randomInt >= 0) {
				imgLifes[3 - missedCount / randomInt].SetActive(false);
			}
			
			if (missedCount == 3 * randomInt) {
				hasFailed = true;
				isPlaying = false;
                EndGame(true);
			}
		}
		
		balls.Remove(ball);
		ballsInactive.Add(ball);
		
		// The next wave starts only after every active ball has been removed and the game was not
		// just lost.
		if (!hasFailed && balls.Count <= 0) {
			StartCoroutine(NextWave());
		}
	}
	
	public override void CleanGame() {

		if (balls != null && balls.Count > 0) {
			// Each pass destroys and removes the front ball; decrementing both j and i keeps j at
			// 0, so the loop runs once per ball.
			for (int i = balls.Count, j = 0; j < i; ++j) {
				balls[j].DestroyImmediately();
				j--;
				i--;
				balls.RemoveAt(0);
			}
			
			ballsInactive = new List<FB_Ball>();
		}
	}
	
	protected override void SetScore() {
		gameUtil.gameScore = catchedCount / randomInt;
		gameUtil.checkScoreHackForPoint((int)gameUtil.gameScore, catchedCount, randomInt);
	}

	public override void BtnReplayClicked() {
		if (isPlaying || this.dialogOut.gameObject.activeSelf) {
			base.BtnReplayClicked();
		}
	}
}
