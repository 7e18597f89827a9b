/*
 * Runs a timed sign-guessing quiz: each of eight waves shows two numbers and a result, and the
 * player presses the button for the plus, minus or multiply sign that joins them. RestartGame
 * picks a multiplier, shuffles the mix of signs and pre-rolls every formula. StartGame reveals the
 * two formula groups and starts NewWave, whose NewWaveAfterShowingScore callback advances
 * currentWave and slides the next formula in. The clock runs only after the slide-in tween calls
 * startCountingTime, and a button press stops it and checks the sign. All times are stored
 * multiplied by randomInt and divided back for display and score.
 */
using UnityEngine;
using System.Collections;

public class GameMath : GameBase
{
	public UILabel lblFormula1;
	
	public UILabel lblFormula2;

	public GameObject maskObj1;
	
	public GameObject maskObj2;

	public GameObject ImgCross;

	/// <summary>
	/// One row per wave, holding the first operand, the second operand and the result.
	/// </summary>
	private int[,] formulas;
	
	/// <summary>
	/// The sign for each wave, where 0 is add, 1 subtract and 2 multiply. It holds three additions,
	/// three subtractions and two multiplications, shuffled on each restart, and its length sets
	/// the wave count.
	/// </summary>
	private int[] waveSign;
	
	private bool isCountingTime;
	
	private float totalTimeSpent;
	
	private float waveTimeSpent;
	
	private bool hasFailed;
	
	private int maxWaveCount;
	
	public TweenPosition formulaGrp1;
	
	public TweenPosition formulaGrp2;
	
	public Transform startPos;
	
	public Transform stopPos;
	
	public Transform endPos;
	
	/// <summary>
	/// Selects which of the two formula groups receives the next formula. ShowFormula flips it
	/// between 0 and 1 so that one group slides in while the other slides out.
	/// </summary>
	private int step;

	/// <summary>
	/// A multiplier from 1 to 9998 applied to every stored time. The score thresholds are scaled by
	/// it as well.
	/// </summary>
	private int randomInt;
	
	protected override void Start ()
	{
		base.Start();

		waveSign = new int[]{0,0,0,1,1,1,2,2};

		maxWaveCount = waveSign.Length;
		
		formulas = new int[maxWaveCount, 3];
		
		RestartGame();
	}
	
	protected override void StartGame ()
	{
		isPlaying = true;
		
		totalTimeSpent = 0;
		
		StartCoroutine(NewWave(true));
		
		hasFailed = false;
		
		formulaGrp1.gameObject.SetActive(true);
		formulaGrp2.gameObject.SetActive(true);
	}

	/// <summary>
	/// Operands are 0 to 39, and each row is redrawn until its result lands in 0 to 99, so every
	/// result fits in two digits. Addition never retries, since 39 + 39 = 78. Subtraction retries
	/// until the first operand is not smaller than the second, and multiplication retries until the
	/// product is at most 99; for example, 12 × 9 = 108 is rejected.
	/// </summary>
	void randomFormulas ()
	{
		for(int i=0; i<formulas.GetLength(0);i++)
		{
			formulas[i,0] = Random.Range(0,40);
			formulas[i,1] = Random.Range(0,40);
			switch(waveSign[i])
			{
				case 0:
					formulas[i,2] = formulas[i,0] + formulas[i,1];
				break;
				case 1:
					formulas[i,2] = formulas[i,0] - formulas[i,1];
				break;
				case 2:
					formulas[i,2] = formulas[i,0] * formulas[i,1];
				break;
			}
			while(formulas[i,2] < 0 || formulas[i,2] > 99)
			{
				formulas[i,0] = Random.Range(0,40);
				formulas[i,1] = Random.Range(0,40);
				switch(waveSign[i])
				{
					case 0:
						formulas[i,2] = formulas[i,0] + formulas[i,1];
					break;
					case 1:
						formulas[i,2] = formulas[i,0] - formulas[i,1];
					break;
					case 2:
						formulas[i,2] = formulas[i,0] * formulas[i,1];
					break;
				}
			}
		}
	}
	
	void Update ()
	{
		if (isCountingTime)
		{
			// The stored time grows at randomInt times real time, and dividing by randomInt
			// recovers seconds. With randomInt 5, 1.234 s is stored as 6.17 and shown as 1234.
			waveTimeSpent += Time.deltaTime * randomInt;
			if(waveTimeSpent < 9.999f * randomInt)
			{
				lblTimer1.text = string.Format("{0:D4}", (int)(waveTimeSpent*1000f/randomInt));
			}else{
				// Caps the clock: (int)(9.9999 × 1000) shows 9999, the most that four digits
				// allow.
				waveTimeSpent = 9.9999f * randomInt;
				lblTimer1.text = string.Format("{0:D4}", (int)(waveTimeSpent*1000f/randomInt));
			}
		}
	}
	
	protected override int CalculateWaveScore()
	{
		int score = 0;

		// In real seconds, under 0.65 scores 1, under 0.8 scores 2, and anything slower scores 0.
		if (waveTimeSpent < 0.65f * randomInt)
		{
			score = 1;
		}
		else if (waveTimeSpent < 0.8f * randomInt)
		{
			score = 2;
		}
		
		return score;
	}
	
	protected override void NewWaveAfterShowingScore()
	{
		// currentWave is -1 after RestartGame, so the first call lands on row 0.
		currentWave++;
		hasFailed = false;
		
		ShowFormula();
		
		waveTimeSpent = 0 * randomInt;
	}
	
	private void ShowFormula()
	{
		float moveSlot = 0;

		// Each number has one or two digits, so the total is 3 to 6. The mask offset depends on
		// that total and, for 4 or 5, on the first operand's width. For example, 5 + 12 = 17 gives
		// 1 + 2 + 2 = 5 with a one-digit first operand, so the offset is -134.
		int moveDigit = GetDigitCount(formulas[currentWave,0]) + GetDigitCount(formulas[currentWave,1]) + GetDigitCount(formulas[currentWave,2]);

		switch(moveDigit)
		{
			case 3:
				moveSlot = -68;
				break;
			case 4:
				if(GetDigitCount(formulas[currentWave,0])==1)
				{
					moveSlot = -103;
				}else if (GetDigitCount(formulas[currentWave,0])==2)
				{
					moveSlot = -32;
				}
				break;
			case 5:
				if(GetDigitCount(formulas[currentWave,0])==1)
				{
					moveSlot = -134;
				}else if (GetDigitCount(formulas[currentWave,0])==2)
				{
					moveSlot = -68;
				}
				break;
			case 6:
				moveSlot = -102;
				break;
		}
		
		switch(step)
		{
		case 0: 
			// Two spaces are left between the operands, and the mask is moved to the horizontal
			// offset chosen above.
			lblFormula1.text = formulas[currentWave,0] + "  " + formulas[currentWave,1] + "=" + formulas[currentWave,2]; 
			
			maskObj1.transform.localPosition =  new Vector3(moveSlot,maskObj1.transform.localPosition.y,maskObj1.transform.localPosition.z);
			
			formulaGrp1.Reset();
			formulaGrp1.from = startPos.localPosition;
			formulaGrp1.to = stopPos.localPosition;
			formulaGrp1.enabled = true;
			formulaGrp1.eventReceiver = this.gameObject;
			// Only the incoming group carries the finish callback, so the clock starts once the
			// new formula has stopped moving. The outgoing group has no callback.
			formulaGrp1.callWhenFinished = "startCountingTime";
			
			// On the first wave nothing is on screen yet, so the second group is parked at the
			// start position and disabled instead of sliding out.
			if(currentWave > 0)
			{
				formulaGrp2.Reset();
				formulaGrp2.from = stopPos.localPosition;
				formulaGrp2.to = endPos.localPosition;
				formulaGrp2.enabled = true;
				formulaGrp2.eventReceiver = null;
				formulaGrp2.callWhenFinished = null;
			}else{
				formulaGrp2.Reset();
				formulaGrp2.from = startPos.localPosition;
				formulaGrp2.to = stopPos.localPosition;
				formulaGrp2.enabled = false;
				formulaGrp2.eventReceiver = null;
				formulaGrp2.callWhenFinished = null;
			}
			
			step = 1;
			
			break;
		case 1: 
			lblFormula2.text = formulas[currentWave,0] + "  " + formulas[currentWave,1] + "=" + formulas[currentWave,2]; 
			
			maskObj2.transform.localPosition =  new Vector3(moveSlot,maskObj2.transform.localPosition.y,maskObj2.transform.localPosition.z);
			
			formulaGrp2.Reset();
			formulaGrp2.from = startPos.localPosition;
			formulaGrp2.to = stopPos.localPosition;
			formulaGrp2.enabled = true;
			formulaGrp2.eventReceiver = this.gameObject;
			formulaGrp2.callWhenFinished = "startCountingTime";
			
			formulaGrp1.Reset();
			formulaGrp1.from = stopPos.localPosition;
			formulaGrp1.to = endPos.localPosition;
			formulaGrp1.enabled = true;
			formulaGrp1.eventReceiver = null;
			formulaGrp1.callWhenFinished = null;
			
			step = 0;
			break;
		// step only ever holds 0 or 1 here, so this branch mirrors case 0 without parking the
		// other group.
		default:
			lblFormula1.text = formulas[currentWave,0] + "  " + formulas[currentWave,1] + "=" + formulas[currentWave,2]; 
			
			maskObj1.transform.localPosition =  new Vector3(moveSlot,maskObj1.transform.localPosition.y,maskObj1.transform.localPosition.z);
			
			formulaGrp1.Reset();
			formulaGrp1.from = startPos.localPosition;
			formulaGrp1.to = stopPos.localPosition;
			formulaGrp1.enabled = true;
			formulaGrp1.eventReceiver = this.gameObject;
			formulaGrp1.callWhenFinished = "startCountingTime";
			
			if(currentWave > 0)
			{
				formulaGrp2.Reset();
				formulaGrp2.from = stopPos.localPosition;
				formulaGrp2.to = endPos.localPosition;
				formulaGrp2.enabled = true;
				formulaGrp2.eventReceiver = null;
				formulaGrp2.callWhenFinished = null;
			}
			
			step = 1;
			break;
		}
	}
	
	void startCountingTime()
	{
		isCountingTime = true;
	}
	
	/// <summary>
	/// Returns 1 for 0 to 9 and 2 otherwise. Generated values stay in 0 to 99, so this covers every
	/// case.
	/// </summary>
	private int GetDigitCount(int number)
	{
	    if (number / 10 < 1)
	        return 1;
	    else
			return 2;
	}
	
	/// <summary>
	/// sign is the pressed button: 0 add, 1 subtract, 2 multiply. The answer is judged by
	/// recomputing the formula rather than by reading waveSign, so any sign that yields the same
	/// result counts as correct; for example, 2 + 2 and 2 × 2 both give 4.
	/// </summary>
	void CheckFormula(int sign)
	{
		isCountingTime = false;
		// The scaled wave time is added even on a wrong answer, but SetScore ignores the total in
		// that case because hasFailed is set.
		totalTimeSpent += waveTimeSpent;
		bool isCorrect = false;
		
		if(sign == 0)
		{
			if(formulas[currentWave,0] + formulas[currentWave,1] == formulas[currentWave,2])
			{
				isCorrect = true;
			}
		}else if(sign == 1)
		{
			if(formulas[currentWave,0] - formulas[currentWave,1] == formulas[currentWave,2])
			{
				isCorrect = true;
			}
		}else if(sign == 2)
		{
			if(formulas[currentWave,0] * formulas[currentWave,1] == formulas[currentWave,2])
			{
				isCorrect = true;
			}
		}
		
		if (isCorrect)
		{
			if (currentWave < (maxWaveCount - 1))
				StartCoroutine(NewWave(false));
			else
			{
				// Ends the game
				EndGame(false);
				isPlaying = false;
			}
		}
		else
		{
			hasFailed = true;
			// Outside arcade mode, a wrong sign shows the fail message and then the dialog. In
			// arcade mode it ends the game directly.
			if(gameUtil.isArcadeMode == false)
			{
				SetInstantFailMessage(Localization.instance.Get("lv_Math_fail"));
				StartCoroutine(Failed());
			}else{
				EndGame(true);
				isPlaying = false;
			}
		}
	}
	
	/// <summary>
	/// Freezes play, flashes the cross and records the score, then opens the fail dialog after 0.7
	/// s. showCross has already hidden the cross by then, since it waits only 0.5 s, and
	/// StopAllCoroutines ends any coroutine still running on this object.
	/// </summary>
	IEnumerator Failed()
	{

		FailGame();
		isPlaying = false;
		isCountingTime = false;
		
		StartCoroutine(showCross());
		
		SetScore();
		
		yield return new WaitForSeconds (0.5f);
		
		yield return new WaitForSeconds (0.2f);
		
		dialogOut.gameObject.SetActive(true);
		
		StopAllCoroutines();
	}

	/// <summary>
	/// Shrinks the cross to 80 %, grows it to 120 % over 0.1 s, returns it to its starting scale
	/// after a 0.1 s delay, and hides it after 0.5 s.
	/// </summary>
	protected virtual IEnumerator showCross()
	{
		hasFailed = true;
		ImgCross.SetActive (true);

		Vector3 oriScale = ImgCross.gameObject.transform.localScale;
		ImgCross.gameObject.transform.localScale = new Vector3 ( oriScale.x * 0.8f , oriScale.y * 0.8f, 1);
		
		Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms().
			Prop("localScale", new Vector3(oriScale.x * 1.2f, oriScale.y * 1.2f, 1)).Ease(Holoville.HOTween.EaseType.EaseInOutBounce);
		Holoville.HOTween.HOTween.To(ImgCross.gameObject.transform, 0.1f, parms);
		
		parms = new Holoville.HOTween.TweenParms().
			Prop("localScale", new Vector3(oriScale.x, oriScale.y, 1)).Ease(Holoville.HOTween.EaseType.EaseInOutBounce).Delay(0.1f);
		Holoville.HOTween.HOTween.To(ImgCross.gameObject.transform, 0.1f, parms);

		yield return new WaitForSeconds (0.5f);

		ImgCross.SetActive (false);
	}
	
	void BtnRedClicked()
	{
		// Presses count only while the clock runs, that is, after the formula has settled and
		// before the answer is checked.
		if (isCountingTime)
		{
			CheckFormula(0);
		}
	}
	
	void BtnGreenClicked()
	{
		if (isCountingTime)
		{
			CheckFormula(1);
		}
	}
	
	void BtnBlueClicked()
	{
		if (isCountingTime)
		{
			CheckFormula(2);
		}
	}

	public override void BtnReplayClicked ()
	{
		// The replay request is passed on only during play or while the fail dialog is showing.
		if (isPlaying || dialogOut.gameObject.activeSelf)
			base.BtnReplayClicked();
	}
	
	public override void RestartGame ()
	{
		StopAllCoroutines();
		
		base.RestartGame();

		// The upper bound is excluded, so the value is 1 to 9998. It is never 0, so the divisions
		// by it stay defined.
		randomInt = Random.Range (1, 9999);
		
		// Must come before randomFormulas, which reads waveSign to choose each row's operation.
		ShuffleArray(waveSign);
		
		randomFormulas();
		
		currentWave = -1;

		isPlaying = false;
		isCountingTime = false;
		hasFailed = false;
		
		totalTimeSpent = 0;
		waveTimeSpent = 0 * randomInt;
		lblTimer1.text = string.Format("{0:D4}", (int)(waveTimeSpent*1000f/randomInt));
		
		formulaGrp1.enabled = false;
		formulaGrp2.enabled = false;
		
		formulaGrp1.Reset();
		formulaGrp2.Reset();
		
		formulaGrp1.from = startPos.localPosition;
		formulaGrp1.to = stopPos.localPosition;
		
		formulaGrp2.from = startPos.localPosition;
		formulaGrp2.to = stopPos.localPosition;
		
		// Both groups stay hidden until StartGame activates them.
		formulaGrp1.gameObject.SetActive(false);
		formulaGrp2.gameObject.SetActive(false);
		
		step = 0;
	}

	
	protected override void SetScore ()
	{
		if(hasFailed == false)
		{
			// Dividing by randomInt gives the total in real seconds over all answered waves.
			gameUtil.gameScore = (totalTimeSpent / randomInt);
			gameUtil.checkScoreHackForTimer1(gameUtil.gameScore,totalTimeSpent,randomInt,0);
		}else{
			// A failed round gets this fixed score.
			gameUtil.gameScore = 99.99f;
		}
	}
	
	/// <summary>
	/// Fisher–Yates shuffle: position i swaps with a random index from i to the end, so every order
	/// is possible.
	/// </summary>
	void ShuffleArray(int[] array)
	{
		for (int i = 0; i < array.Length; i++)
		{
			var tmp = array[i];
			var r = Random.Range(i, array.Length);
			array[i] = array[r];
			array[r] = tmp;
		}
	}
	
	/// <summary>
	/// Resets every position, rotation and transform tween on objects tagged "tween". stopAllTween
	/// below disables them instead.
	/// </summary>
	void resetAllTween()
	{
		GameObject[] moveObjs = GameObject.FindGameObjectsWithTag("tween");
		foreach(GameObject moveObj in moveObjs)
		{
			TweenPosition pospos = moveObj.GetComponent<TweenPosition>();
			if(pospos)
			{
				pospos.Reset();
			}
			
			TweenRotation posrot = moveObj.GetComponent<TweenRotation>();
			if(posrot)
			{
				posrot.Reset();
			}
			TweenTransform tran = moveObj.GetComponent<TweenTransform>();
			if(tran)
			{
				tran.Reset();
			}
		}
	}
	
	void stopAllTween()
	{
		GameObject[] moveObjs = GameObject.FindGameObjectsWithTag("tween");
		foreach(GameObject moveObj in moveObjs)
		{
			TweenPosition pospos = moveObj.GetComponent<TweenPosition>();
			if(pospos)
			{
				pospos.enabled = false;
			}
			
			TweenRotation posrot = moveObj.GetComponent<TweenRotation>();
			if(posrot)
			{
				posrot.enabled = false;
			}

			TweenTransform tran = moveObj.GetComponent<TweenTransform>();
			if(tran)
			{
				tran.enabled = false;
			}
		}
	}
}
