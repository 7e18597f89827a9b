/*
 * Runs a three-cup shell game: a coin is shown under one cup, the cups are shuffled through a
 * pre-generated series of steps, and the player presses one of three buttons to pick the slot they
 * think hides the coin. Start fills per-wave speed, delay and step-count tables and then calls
 * RestartGame, which randomizes every wave's shuffle up front. Each wave runs startCups, which
 * chains one moveCupsAnimation coroutine per step through the shared wave and curStep fields. When
 * the last step ends, isCountingTime opens the buttons, and checkCup hands off to WaveEnd on a
 * correct pick or to Failed on a wrong one. Cups are never moved back between waves, so each wave
 * starts from the slots the previous wave left them in.
 */
using System;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Drives the game through the base class's overrides: StartGame, RestartGame,
/// NewWaveAfterShowingScore, SetScore and CalculateWaveScore.
/// </summary>
public class GameCups : GameBase
{
	public GameObject SpriteCoin;
	/// <summary>
	/// Number of waves. It sizes every per-wave table, and WaveEnd ends the game after wave index
	/// 49.
	/// </summary>
	private int maxWaveCount= 50;
	/// <summary>
	/// Highest cup index rather than a count: RestartGame loops with i&lt;=maxCups, which visits
	/// cups 0, 1 and 2.
	/// </summary>
	private int maxCups= 2;
	/// <summary>
	/// The three cup objects, indexed by cup identity. Each needs a CUPS_Cup and a UISprite
	/// component.
	/// </summary>
	public GameObject[] SpriteCup = new GameObject[0];
	
	/// <summary>
	/// Indices 0 to 2 are the three resting slots, and every cups0/cups1/cups2 value indexes one of
	/// them. Indices 3 to 8 are waypoints that moveCupsAnimation passes through between slots.
	/// </summary>
	public Transform[] cupsPos = new Transform[0];
	/// <summary>
	/// Where the coin is drawn for each slot 0 to 2, indexed by slot, not by cup.
	/// </summary>
	public Transform[] coinsPos = new Transform[0];

	//variables for game information
	private int wave;
	/// <summary>
	/// Number of shuffle steps in each wave. It is also the length of that wave's cups0/cups1/cups2
	/// rows.
	/// </summary>
	private int[] waveStep;
	/// <summary>
	/// Index of the step whose coroutine is currently running. It is reset to 0 at each wave start
	/// and compared against the row length to decide when the shuffle is over.
	/// </summary>
	private int curStep;
	/// <summary>
	/// Shuffle plans indexed [wave][step], holding the slot that cup 0 (here), cup 1 or cup 2 moves
	/// to at that step. At every step the three values are distinct, so they form a permutation of
	/// 0, 1 and 2.
	/// </summary>
	private int[][] cups0;
	private int[][] cups1;
	private int[][] cups2;
	/// <summary>
	/// Cup index that receives the coin. It is drawn once per restart and reused by every wave.
	/// </summary>
	private int coinPosID;
	/// <summary>
	/// Tween duration in seconds for each leg of a cup movement, per wave.
	/// </summary>
	private float[] movingSpeed;
	/// <summary>
	/// Pause in seconds after each shuffle step and after a cup is lifted, per wave.
	/// </summary>
	private float[] delayTime;
	/// <summary>
	/// True only from the end of a wave's shuffle until a pick is resolved. It gates both the
	/// button handlers and the timer in Update.
	/// </summary>
	private bool isCountingTime;
	private float totalTimeSpent;
	private float waveTimeSpent;
	/// <summary>
	/// Set by a wrong pick so that further button presses are ignored until the next wave or
	/// restart.
	/// </summary>
	private bool hasFailed;
	public GameObject ImgCross;
	/// <summary>
	/// Three rotating light tweens, set to looping sweeps by resetLight and retargeted by
	/// playLightAnimation when a pick wins.
	/// </summary>
	public TweenRotation[] ImgLight;

	private int totalScore;
	/// <summary>
	/// Random factor in the range 1 to 9998 that totalScore is kept multiplied by. Every read
	/// divides it back out.
	/// </summary>
	private int randomInt;
	
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
		//set movingSpeed array
		movingSpeed = new float[maxWaveCount];
		//set delay time array
		delayTime = new float[maxWaveCount];
		// The first 12 waves speed up linearly, then hold steady. For example, wave 0 gets 0.3 s
		// moves and 0.4 s delays, and wave 11 gets 0.3-0.22=0.08 s and 0.4-0.22=0.18 s, which
		// matches the constants used from wave 12 on.
		for (int i=0; i<maxWaveCount; i++)
		{
			if (i<12)
			{
				movingSpeed[i] = 0.3f-0.02f*i;
				delayTime[i] = 0.4f-0.02f*i; 
			}
			else
			{
				movingSpeed[i] = 0.08f;
				delayTime[i] = 0.18f;
			}
		}
		
		cups0 = new int[maxWaveCount][];
		cups1 = new int[maxWaveCount][];
		cups2 = new int[maxWaveCount][];
		
		waveStep = new int[maxWaveCount];
		waveStep[0]=2;
		waveStep[1]=2;
		waveStep[2]=3;
		waveStep[3]=3;
		waveStep[4]=4;
		waveStep[5]=4;
		waveStep[6]=5;
		waveStep[7]=5;
		waveStep[8]=6;
		waveStep[9]=6;
		waveStep[10]=7;
		waveStep[11]=7;
		// From index 11 the count grows by one per wave: wave 11 gets 7 (the same value as the
		// line above), wave 12 gets 8, and wave 49 gets 45.
		for (int j=11; j<maxWaveCount; j++)
		{
			waveStep[j]=j-4;
		}
		
		// Rows are allocated once here. resetCupMove only refills them, so step counts never
		// change after Start.
		for (int i=0; i<maxWaveCount; i++)
		{
			cups0[i] = new int[waveStep[i]];
			cups1[i] = new int[waveStep[i]];
			cups2[i] = new int[waveStep[i]];	
		}
		// RestartGame needs the arrays above to exist, because it fills every row and reads cup
		// components.
		RestartGame();
	}
	
	/// <summary>
	/// Accumulates the reaction time for the current wave only while the player is allowed to pick.
	/// </summary>
	void Update()
	{
		if (isCountingTime)
		{
			waveTimeSpent += Time.deltaTime;
		}
	}
	
	/// <summary>
	/// The timer stays off during the coin reveal and the shuffle. startCups reads coinPosID, which
	/// RestartGame has already drawn.
	/// </summary>
	protected override void StartGame()
	{
		isCountingTime=false;
		StartCoroutine(startCups(coinPosID));
		isPlaying= true;
	}
	
	/// <summary>
	/// Reveals the coin under its cup, lowers the cup, hides the coin and then starts the shuffle
	/// at curStep. On wave 0 the cup is lifted here. On later waves it is expected to still be
	/// raised from WaveEnd, and the coin is placed at the slot that cup ended in last wave.
	/// </summary>
	protected virtual IEnumerator startCups(int cupIdForCoin)
	{
		CUPS_Cup cup=SpriteCup[cupIdForCoin].GetComponent<CUPS_Cup>();
		cup.hasCoin=true;
		SpriteCoin.SetActive(true);
		Quaternion rotation = Quaternion.identity;
		//animate
		if (wave==0)
		{
			//setup coin's position
			SpriteCoin.transform.localPosition= coinsPos[cupIdForCoin].localPosition;
			//play tweening
			rotation.eulerAngles = new Vector3(0, 0, -45);
			// Lifts the cup by tilting it -45 degrees and shifting it 100 units up and right, over
			// this wave's movement time.
			TweenRotation tween= TweenRotation.Begin(SpriteCup[cupIdForCoin], movingSpeed[wave], rotation);
            tween.method= UITweener.Method.EaseInOut;
            tween.ignoreTimeScale= false;	
			Vector3 vt3= SpriteCup[cupIdForCoin].transform.localPosition;
			vt3.x+=100;
			vt3.y+=100;
			TweenPosition tween2= TweenPosition.Begin(SpriteCup[cupIdForCoin], movingSpeed[wave], vt3);
            tween2.method= UITweener.Method.EaseInOut;
            tween2.ignoreTimeScale= false;			
		}
		else
		{
			// Looks up the cup's final slot from the previous wave's last step, because cups keep
			// their positions between waves.
			switch (cupIdForCoin)
			{
			case 0:
				SpriteCoin.transform.localPosition= coinsPos[cups0[wave-1][cups0[wave-1].Length-1]].localPosition;			    
				break;
			case 1:
				SpriteCoin.transform.localPosition= coinsPos[cups1[wave-1][cups1[wave-1].Length-1]].localPosition;				
				break;
			case 2:
				SpriteCoin.transform.localPosition= coinsPos[cups2[wave-1][cups2[wave-1].Length-1]].localPosition;				
				break;
			}
		}

		// Fixed 0.7 s reveal, independent of wave speed.
		yield return new WaitForSeconds(0.7f);	
		//animate

		rotation.eulerAngles = new Vector3(0, 0, 0);
		// Undoes the lift exactly: rotation back to 0, and the position shifted by -100,-100 from
		// wherever the cup currently is.
		TweenRotation tween1= TweenRotation.Begin(SpriteCup[cupIdForCoin], movingSpeed[wave], rotation);
		tween1.method= UITweener.Method.EaseInOut;
		tween1.ignoreTimeScale= false;	
		Vector3 vt31= SpriteCup[cupIdForCoin].transform.localPosition;
		vt31.x-=100;
		vt31.y-=100;
		TweenPosition tween21= TweenPosition.Begin(SpriteCup[cupIdForCoin], movingSpeed[wave], vt31);
		tween21.method= UITweener.Method.EaseInOut;
		tween21.ignoreTimeScale= false;	
		
		// The coin is hidden only after the cup is back down, and only then does the shuffle
		// begin.
		yield return new WaitForSeconds(delayTime[wave]);	
		
		SpriteCoin.SetActive(false);
		
		// curStep is 0 here, set by RestartGame or NewWaveAfterShowingScore.
		StartCoroutine(moveCupsAnimation(curStep));
	}
	
	/// <summary>
	/// Animates one shuffle step in two legs, then starts the next step or opens picking. The first
	/// leg sends each moving cup to a waypoint chosen by its from/to slot pair. The second leg,
	/// started after 80% of the movement time, heads to the destination slot. Each cup's "from"
	/// slot is the previous step in this wave, the previous wave's last step for step 0, or its own
	/// index for wave 0 step 0.
	/// </summary>
	protected virtual IEnumerator moveCupsAnimation(int step)
	{
		TweenPosition tween;
		//if it is the first step
		if (wave==0)
		{
			// At the very first step every cup starts in the slot equal to its own index, so only
			// the destination is tested.
			if (step==0)
			{
				// Waypoints by move: 0→1 uses 3, 0→2 uses 4, 1→2 uses 5, 1→0 uses 6, 2→0 uses 7,
				// 2→1 uses 8. The sprite depth is always 13 plus the destination slot, so cups
				// heading to slot 2 draw above the others. A cup that stays put matches no branch
				// and gets no waypoint leg.
				if (cups0[wave][step]==1)
				{
					tween= TweenPosition.Begin(SpriteCup[0], movingSpeed[wave], cupsPos[3].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;
					UISprite sprite=SpriteCup[0].GetComponent<UISprite>();	
					sprite.depth=14;
				}
				else if (cups0[wave][step]==2)
				{
					tween= TweenPosition.Begin(SpriteCup[0], movingSpeed[wave], cupsPos[4].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;
					UISprite sprite=SpriteCup[0].GetComponent<UISprite>();	
					sprite.depth=15;
				}	
	
				if (cups1[wave][step]==2)
				{
					tween= TweenPosition.Begin(SpriteCup[1], movingSpeed[wave], cupsPos[5].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;				
					UISprite sprite=SpriteCup[1].GetComponent<UISprite>();	
					sprite.depth=15;
				}
				else if (cups1[wave][step]==0)
				{
					tween= TweenPosition.Begin(SpriteCup[1], movingSpeed[wave], cupsPos[6].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;				
					UISprite sprite=SpriteCup[1].GetComponent<UISprite>();	
					sprite.depth=13;
				}

				if (cups2[wave][step]==1)
				{
					tween= TweenPosition.Begin(SpriteCup[2], movingSpeed[wave], cupsPos[8].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;				
					UISprite sprite=SpriteCup[2].GetComponent<UISprite>();	
					sprite.depth=14;
				}
				else if (cups2[wave][step]==0)
				{
					tween= TweenPosition.Begin(SpriteCup[2], movingSpeed[wave], cupsPos[7].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[2].GetComponent<UISprite>();	
					sprite.depth=13;
				}	
			}
			else
			{
				// Same waypoint and depth table as above, but with the source taken from this
				// wave's previous step.
				if (cups0[wave][step-1]==0 && cups0[wave][step]==1)
				{
					tween= TweenPosition.Begin(SpriteCup[0], movingSpeed[wave], cupsPos[3].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;
					UISprite sprite=SpriteCup[0].GetComponent<UISprite>();	
					sprite.depth=14;
				}
				else if (cups0[wave][step-1]==1 && cups0[wave][step]==2)
				{
					tween= TweenPosition.Begin(SpriteCup[0], movingSpeed[wave], cupsPos[5].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[0].GetComponent<UISprite>();	
					sprite.depth=15;
				}
				else if (cups0[wave][step-1]==0 && cups0[wave][step]==2)
				{
					tween= TweenPosition.Begin(SpriteCup[0], movingSpeed[wave], cupsPos[4].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[0].GetComponent<UISprite>();	
					sprite.depth=15;
				}
				else if (cups0[wave][step-1]==2 && cups0[wave][step]==1)
				{
					tween= TweenPosition.Begin(SpriteCup[0], movingSpeed[wave], cupsPos[8].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[0].GetComponent<UISprite>();	
					sprite.depth=14;
				}
				else if (cups0[wave][step-1]==1 && cups0[wave][step]==0)
				{
					tween= TweenPosition.Begin(SpriteCup[0], movingSpeed[wave], cupsPos[6].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[0].GetComponent<UISprite>();	
					sprite.depth=13;
				}
				else if (cups0[wave][step-1]==2 && cups0[wave][step]==0)
				{
					tween= TweenPosition.Begin(SpriteCup[0], movingSpeed[wave], cupsPos[7].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[0].GetComponent<UISprite>();	
					sprite.depth=13;
				}
	
				if (cups1[wave][step-1]==0 && cups1[wave][step]==1)
				{
					tween= TweenPosition.Begin(SpriteCup[1], movingSpeed[wave], cupsPos[3].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[1].GetComponent<UISprite>();	
					sprite.depth=14;
				}
				else if (cups1[wave][step-1]==1 && cups1[wave][step]==2)
				{
					tween= TweenPosition.Begin(SpriteCup[1], movingSpeed[wave], cupsPos[5].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[1].GetComponent<UISprite>();	
					sprite.depth=15;
				}
				else if (cups1[wave][step-1]==0 && cups1[wave][step]==2)
				{
					tween= TweenPosition.Begin(SpriteCup[1], movingSpeed[wave], cupsPos[4].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[1].GetComponent<UISprite>();	
					sprite.depth=15;
				}
				else if (cups1[wave][step-1]==2 && cups1[wave][step]==1)
				{
					tween= TweenPosition.Begin(SpriteCup[1], movingSpeed[wave], cupsPos[8].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[1].GetComponent<UISprite>();	
					sprite.depth=14;
				}
				else if (cups1[wave][step-1]==1 && cups1[wave][step]==0)
				{
					tween= TweenPosition.Begin(SpriteCup[1], movingSpeed[wave], cupsPos[6].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[1].GetComponent<UISprite>();	
					sprite.depth=13;
				}
				else if (cups1[wave][step-1]==2 && cups1[wave][step]==0)
				{
					tween= TweenPosition.Begin(SpriteCup[1], movingSpeed[wave], cupsPos[7].transform.localPosition);
					tween.method= UITweener.Method.Linear;	
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[1].GetComponent<UISprite>();	
					sprite.depth=13;
				}

				if (cups2[wave][step-1]==0 && cups2[wave][step]==1)
				{
					tween= TweenPosition.Begin(SpriteCup[2], movingSpeed[wave], cupsPos[3].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[2].GetComponent<UISprite>();	
					sprite.depth=14;
				}
				else if (cups2[wave][step-1]==1 && cups2[wave][step]==2)
				{
					tween= TweenPosition.Begin(SpriteCup[2], movingSpeed[wave], cupsPos[5].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[2].GetComponent<UISprite>();	
					sprite.depth=15;
				}
				else if (cups2[wave][step-1]==0 && cups2[wave][step]==2)
				{
					tween= TweenPosition.Begin(SpriteCup[2], movingSpeed[wave], cupsPos[4].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[2].GetComponent<UISprite>();	
					sprite.depth=15;
				}
				else if (cups2[wave][step-1]==2 && cups2[wave][step]==1)
				{
					tween= TweenPosition.Begin(SpriteCup[2], movingSpeed[wave], cupsPos[8].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[2].GetComponent<UISprite>();	
					sprite.depth=14;
				}
				else if (cups2[wave][step-1]==1 && cups2[wave][step]==0)
				{
					tween= TweenPosition.Begin(SpriteCup[2], movingSpeed[wave], cupsPos[6].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[2].GetComponent<UISprite>();	
					sprite.depth=13;
				}
				else if (cups2[wave][step-1]==2 && cups2[wave][step]==0)
				{
					tween= TweenPosition.Begin(SpriteCup[2], movingSpeed[wave], cupsPos[7].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[2].GetComponent<UISprite>();	
					sprite.depth=13;
				}
			}
		}
		else //not first wave
		{
			// Source slot is the last entry of the previous wave's row, because cups are not reset
			// between waves. A step whose destination equals that source matches no branch.
			if (step==0)
			{
				if (cups0[wave-1][cups0[wave-1].Length-1]==0 && cups0[wave][step]==1)
				{
					tween= TweenPosition.Begin(SpriteCup[0], movingSpeed[wave], cupsPos[3].transform.localPosition);
					tween.method= UITweener.Method.Linear;	
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[0].GetComponent<UISprite>();	
					sprite.depth=14;
				}
				else if (cups0[wave-1][cups0[wave-1].Length-1]==1 && cups0[wave][step]==2)
				{
					tween= TweenPosition.Begin(SpriteCup[0], movingSpeed[wave], cupsPos[5].transform.localPosition);
					tween.method= UITweener.Method.Linear;	
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[0].GetComponent<UISprite>();	
					sprite.depth=15;
				}
				else if (cups0[wave-1][cups0[wave-1].Length-1]==0 && cups0[wave][step]==2)
				{
					tween= TweenPosition.Begin(SpriteCup[0], movingSpeed[wave], cupsPos[4].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[0].GetComponent<UISprite>();	
					sprite.depth=15;
				}
				else if (cups0[wave-1][cups0[wave-1].Length-1]==2 && cups0[wave][step]==1)
				{
					tween= TweenPosition.Begin(SpriteCup[0], movingSpeed[wave], cupsPos[8].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[0].GetComponent<UISprite>();	
					sprite.depth=14;
				}
				else if (cups0[wave-1][cups0[wave-1].Length-1]==1 && cups0[wave][step]==0)
				{
					tween= TweenPosition.Begin(SpriteCup[0], movingSpeed[wave], cupsPos[6].transform.localPosition);
					tween.method= UITweener.Method.Linear;	
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[0].GetComponent<UISprite>();	
					sprite.depth=13;
				}
				else if (cups0[wave-1][cups0[wave-1].Length-1]==2 && cups0[wave][step]==0)
				{
					tween= TweenPosition.Begin(SpriteCup[0], movingSpeed[wave], cupsPos[7].transform.localPosition);
					tween.method= UITweener.Method.Linear;	
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[0].GetComponent<UISprite>();	
					sprite.depth=13;
				}
				if (cups1[wave-1][cups1[wave-1].Length-1]==0 && cups1[wave][step]==1)
				{
					tween= TweenPosition.Begin(SpriteCup[1], movingSpeed[wave], cupsPos[3].transform.localPosition);
					tween.method= UITweener.Method.Linear;	
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[1].GetComponent<UISprite>();	
					sprite.depth=14;
				}
				else if (cups1[wave-1][cups1[wave-1].Length-1]==1 && cups1[wave][step]==2)
				{
					tween= TweenPosition.Begin(SpriteCup[1], movingSpeed[wave], cupsPos[5].transform.localPosition);
					tween.method= UITweener.Method.Linear;	
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[1].GetComponent<UISprite>();	
					sprite.depth=15;
				}
				else if (cups1[wave-1][cups1[wave-1].Length-1]==0 && cups1[wave][step]==2)
				{
					tween= TweenPosition.Begin(SpriteCup[1], movingSpeed[wave], cupsPos[4].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[1].GetComponent<UISprite>();	
					sprite.depth=15;
				}
				else if (cups1[wave-1][cups1[wave-1].Length-1]==2 && cups1[wave][step]==1)
				{
					tween= TweenPosition.Begin(SpriteCup[1], movingSpeed[wave], cupsPos[8].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[1].GetComponent<UISprite>();	
					sprite.depth=14;
				}
				else if (cups1[wave-1][cups1[wave-1].Length-1]==1 && cups1[wave][step]==0)
				{
					tween= TweenPosition.Begin(SpriteCup[1], movingSpeed[wave], cupsPos[6].transform.localPosition);
					tween.method= UITweener.Method.Linear;	
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[1].GetComponent<UISprite>();	
					sprite.depth=13;
				}
				else if (cups1[wave-1][cups1[wave-1].Length-1]==2 && cups1[wave][step]==0)
				{
					tween= TweenPosition.Begin(SpriteCup[1], movingSpeed[wave], cupsPos[7].transform.localPosition);
					tween.method= UITweener.Method.Linear;	
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[1].GetComponent<UISprite>();	
					sprite.depth=13;
				}
				if (cups2[wave-1][cups2[wave-1].Length-1]==0 && cups2[wave][step]==1)
				{
					tween= TweenPosition.Begin(SpriteCup[2], movingSpeed[wave], cupsPos[3].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[2].GetComponent<UISprite>();	
					sprite.depth=14;
				}
				else if (cups2[wave-1][cups2[wave-1].Length-1]==1 && cups2[wave][step]==2)
				{
					tween= TweenPosition.Begin(SpriteCup[2], movingSpeed[wave], cupsPos[5].transform.localPosition);
					tween.method= UITweener.Method.Linear;	
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[2].GetComponent<UISprite>();	
					sprite.depth=15;
				}
				else if (cups2[wave-1][cups2[wave-1].Length-1]==0 && cups2[wave][step]==2)
				{
					tween= TweenPosition.Begin(SpriteCup[2], movingSpeed[wave], cupsPos[4].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[2].GetComponent<UISprite>();	
					sprite.depth=15;
				}
				else if (cups2[wave-1][cups2[wave-1].Length-1]==2 && cups2[wave][step]==1)
				{
					tween= TweenPosition.Begin(SpriteCup[2], movingSpeed[wave], cupsPos[8].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[2].GetComponent<UISprite>();	
					sprite.depth=14;
				}
				else if (cups2[wave-1][cups2[wave-1].Length-1]==1 && cups2[wave][step]==0)
				{
					tween= TweenPosition.Begin(SpriteCup[2], movingSpeed[wave], cupsPos[6].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[2].GetComponent<UISprite>();	
					sprite.depth=13;
				}
				else if (cups2[wave-1][cups2[wave-1].Length-1]==2 && cups2[wave][step]==0)
				{
					tween= TweenPosition.Begin(SpriteCup[2], movingSpeed[wave], cupsPos[7].transform.localPosition);
					tween.method= UITweener.Method.Linear;	
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[2].GetComponent<UISprite>();	
					sprite.depth=13;
				}
			}
			else
			{
				// Same mapping again, for steps after the first in later waves.
				if (cups0[wave][step-1]==0 && cups0[wave][step]==1)
				{
					tween= TweenPosition.Begin(SpriteCup[0], movingSpeed[wave], cupsPos[3].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[0].GetComponent<UISprite>();	
					sprite.depth=14;
				}
				else if (cups0[wave][step-1]==1 && cups0[wave][step]==2)
				{
					tween= TweenPosition.Begin(SpriteCup[0], movingSpeed[wave], cupsPos[5].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[0].GetComponent<UISprite>();	
					sprite.depth=15;
				}
				else if (cups0[wave][step-1]==0 && cups0[wave][step]==2)
				{
					tween= TweenPosition.Begin(SpriteCup[0], movingSpeed[wave], cupsPos[4].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[0].GetComponent<UISprite>();	
					sprite.depth=15;
				}
				else if (cups0[wave][step-1]==2 && cups0[wave][step]==1)
				{
					tween= TweenPosition.Begin(SpriteCup[0], movingSpeed[wave], cupsPos[8].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[0].GetComponent<UISprite>();	
					sprite.depth=14;
				}
				else if (cups0[wave][step-1]==1 && cups0[wave][step]==0)
				{
					tween= TweenPosition.Begin(SpriteCup[0], movingSpeed[wave], cupsPos[6].transform.localPosition);
					tween.method= UITweener.Method.Linear;	
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[0].GetComponent<UISprite>();	
					sprite.depth=13;
				}
				else if (cups0[wave][step-1]==2 && cups0[wave][step]==0)
				{
					tween= TweenPosition.Begin(SpriteCup[0], movingSpeed[wave], cupsPos[7].transform.localPosition);
					tween.method= UITweener.Method.Linear;	
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[0].GetComponent<UISprite>();	
					sprite.depth=13;
				}
	
				if (cups1[wave][step-1]==0 && cups1[wave][step]==1)
				{
					tween= TweenPosition.Begin(SpriteCup[1], movingSpeed[wave], cupsPos[3].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[1].GetComponent<UISprite>();	
					sprite.depth=14;
				}
				else if (cups1[wave][step-1]==1 && cups1[wave][step]==2)
				{
					tween= TweenPosition.Begin(SpriteCup[1], movingSpeed[wave], cupsPos[5].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[1].GetComponent<UISprite>();	
					sprite.depth=15;
				}
				else if (cups1[wave][step-1]==0 && cups1[wave][step]==2)
				{
					tween= TweenPosition.Begin(SpriteCup[1], movingSpeed[wave], cupsPos[4].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[1].GetComponent<UISprite>();	
					sprite.depth=15;
				}
				else if (cups1[wave][step-1]==2 && cups1[wave][step]==1)
				{
					tween= TweenPosition.Begin(SpriteCup[1], movingSpeed[wave], cupsPos[8].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[1].GetComponent<UISprite>();	
					sprite.depth=14;
				}
				else if (cups1[wave][step-1]==1 && cups1[wave][step]==0)
				{
					tween= TweenPosition.Begin(SpriteCup[1], movingSpeed[wave], cupsPos[6].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[1].GetComponent<UISprite>();	
					sprite.depth=13;
				}
				else if (cups1[wave][step-1]==2 && cups1[wave][step]==0)
				{
					tween= TweenPosition.Begin(SpriteCup[1], movingSpeed[wave], cupsPos[7].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[1].GetComponent<UISprite>();	
					sprite.depth=13;
				}

				if (cups2[wave][step-1]==0 && cups2[wave][step]==1)
				{
					tween= TweenPosition.Begin(SpriteCup[2], movingSpeed[wave], cupsPos[3].transform.localPosition);
					tween.method= UITweener.Method.Linear;	
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[2].GetComponent<UISprite>();	
					sprite.depth=14;
				}
				else if (cups2[wave][step-1]==1 && cups2[wave][step]==2)
				{
					tween= TweenPosition.Begin(SpriteCup[2], movingSpeed[wave], cupsPos[5].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[2].GetComponent<UISprite>();	
					sprite.depth=15;
				}
				else if (cups2[wave][step-1]==0 && cups2[wave][step]==2)
				{
					tween= TweenPosition.Begin(SpriteCup[2], movingSpeed[wave], cupsPos[4].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[2].GetComponent<UISprite>();	
					sprite.depth=15;
				}
				else if (cups2[wave][step-1]==2 && cups2[wave][step]==1)
				{
					tween= TweenPosition.Begin(SpriteCup[2], movingSpeed[wave], cupsPos[8].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[2].GetComponent<UISprite>();	
					sprite.depth=14;
				}
				else if (cups2[wave][step-1]==1 && cups2[wave][step]==0)
				{
					tween= TweenPosition.Begin(SpriteCup[2], movingSpeed[wave], cupsPos[6].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[2].GetComponent<UISprite>();	
					sprite.depth=13;
				}
				else if (cups2[wave][step-1]==2 && cups2[wave][step]==0)
				{
					tween= TweenPosition.Begin(SpriteCup[2], movingSpeed[wave], cupsPos[7].transform.localPosition);
					tween.method= UITweener.Method.Linear;
					tween.ignoreTimeScale= false;					
					UISprite sprite=SpriteCup[2].GetComponent<UISprite>();	
					sprite.depth=13;
				}
			}
		}
		
		//move cups					
		yield return new WaitForSeconds(movingSpeed[wave]*0.8f);
		// Restarting the tween on each cup retargets it from its current position toward the
		// destination slot, cutting off the waypoint leg. At wave 0 that happens 0.24 s into a 0.3
		// s leg.
		tween= TweenPosition.Begin(SpriteCup[0], movingSpeed[wave], cupsPos[cups0[wave][step]].transform.localPosition);
		tween.method= UITweener.Method.Linear;
		tween.ignoreTimeScale= false;
		tween= TweenPosition.Begin(SpriteCup[1], movingSpeed[wave], cupsPos[cups1[wave][step]].transform.localPosition);
		tween.method= UITweener.Method.Linear;
		tween.ignoreTimeScale= false;
		tween= TweenPosition.Begin(SpriteCup[2], movingSpeed[wave], cupsPos[cups2[wave][step]].transform.localPosition);
		tween.method= UITweener.Method.Linear;
		tween.ignoreTimeScale= false;
		
		//wait for delayTime
		yield return new WaitForSeconds(delayTime[wave]);
		// The next step is chained only after the delay, so steps never overlap. The new coroutine
		// runs up to its first yield before curStep++, and it checks curStep only later, by which
		// point curStep equals its step. With 2 steps, step 0 sees 0<1 and continues, while step 1
		// sees 1<1 and ends the shuffle.
		if (curStep < cups0[wave].Length-1)
		{
			StartCoroutine(moveCupsAnimation(step+1));
			curStep++;
		}	
		else
		{
			// Picking opens and the lights start their sweeps only once the final step's delay has
			// passed.
			isCountingTime=true;
			ImgLight[0].enabled= true;
			ImgLight[1].enabled= true;
			ImgLight[2].enabled= true;
		}				
	}
	
	/// <summary>
	/// Pops the cross image: it jumps to 80% of its scale, grows to 120% over 0.1 s, then eases
	/// back to the original over another 0.1 s. It hides after 0.5 s.
	/// </summary>
	protected virtual IEnumerator showCross()
	{
		ImgCross.SetActive(true);
		Vector3 oriScale= ImgCross.gameObject.transform.localScale;
		ImgCross.gameObject.transform.localScale= new Vector3(oriScale.x * 0.8f, oriScale.y * 0.8f, 1);
		// The second tween is delayed by 0.1 s so the two scale tweens run one after the other
		// rather than competing.
		TweenParms parms= new TweenParms().Prop("localScale", new Vector3(oriScale.x * 1.2f, oriScale.y * 1.2f, 1)).Ease(EaseType.EaseInOutBounce);
		HOTween.To(ImgCross.gameObject.transform, 0.1f, parms);
		parms= new TweenParms().Prop("localScale", new Vector3(oriScale.x, oriScale.y, 1)).Ease(EaseType.EaseInOutBounce).Delay(0.1f);
		HOTween.To(ImgCross.gameObject.transform, 0.1f, parms);
		yield return new WaitForSeconds(0.5f);
		ImgCross.SetActive(false);
	}
	
	/// <summary>
	/// Button handlers map red, green and blue to slots 0, 1 and 2.
	/// </summary>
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
	/// Ignores presses during the reveal and shuffle, after a wrong pick, and after a correct pick,
	/// since WaveEnd clears isCountingTime. A second press therefore cannot resolve the same wave
	/// twice.
	/// </summary>
	void BtnClicked(int num)
	{
		if (isCountingTime && !hasFailed)
		{
			checkCup(num);
		}
	}
	
	/// <summary>
	/// Replay is accepted only mid-game or while the base class's dialogOut is showing.
	/// </summary>
	public override void BtnReplayClicked()
	{
		if (isPlaying || dialogOut.gameObject.activeSelf)
		{
			base.BtnReplayClicked();
		}
	}
	
	/// <summary>
	/// Finds the cup whose final slot this wave equals the pressed slot, then branches on whether
	/// that cup holds the coin. Because each step is a permutation of 0 to 2, exactly one of the
	/// three checks matches.
	/// </summary>
	private void checkCup(int num)
	{
		if (cups0[wave][cups0[wave].Length-1] == num)
		{
			CUPS_Cup cup=SpriteCup[0].GetComponent<CUPS_Cup>();				
			if (cup.hasCoin)
			{
				StartCoroutine(WaveEnd(0, num));
			}
			else
			{
				// hasFailed and isCountingTime are set right after starting Failed, so no later
				// press reaches checkCup.
				SetInstantFailMessage("Keeping choose the right cup.");
				StartCoroutine(Failed(0, num));
				hasFailed=true;
				isCountingTime=false;
			}
		}
		if (cups1[wave][cups1[wave].Length-1] == num)
		{
			CUPS_Cup cup=SpriteCup[1].GetComponent<CUPS_Cup>();
			if (cup.hasCoin)
			{
				StartCoroutine(WaveEnd(1, num));
			}
			else
			{
				SetInstantFailMessage("Keeping choose the right cup.");
				StartCoroutine(Failed(1, num));
				hasFailed=true;
				isCountingTime=false;
			}
		}
		if (cups2[wave][cups2[wave].Length-1] == num)
		{
			CUPS_Cup cup=SpriteCup[2].GetComponent<CUPS_Cup>();
			if (cup.hasCoin)
			{
				StartCoroutine(WaveEnd(2, num));
			}
			else
			{
				SetInstantFailMessage("Keeping choose the right cup.");
				StartCoroutine(Failed(2, num));
				hasFailed=true;
				isCountingTime=false;
			}
		}
	}
	
	/// <summary>
	/// Handles a correct pick: stops the timer, adds this wave's time, shows the coin at the chosen
	/// slot, points the lights, lifts the cup, waits, then scores and advances. The lifted cup
	/// stays raised for the next wave's startCups to lower.
	/// </summary>
	protected virtual IEnumerator WaveEnd(int cupNum, int btnNum)
	{
		// Cleared first, so presses during this coroutine's wait are ignored.
		isCountingTime= false;
		totalTimeSpent += waveTimeSpent;		

		SpriteCoin.SetActive(true);
		SpriteCoin.transform.localPosition= coinsPos[btnNum].localPosition;
		playLightAnimation(btnNum);

		Quaternion rotation = Quaternion.identity;
		//animate
		rotation.eulerAngles = new Vector3(0, 0, -45);
		TweenRotation tween= TweenRotation.Begin(SpriteCup[cupNum], movingSpeed[wave], rotation);
		tween.method= UITweener.Method.EaseInOut;
		tween.ignoreTimeScale= false;	
		Vector3 vt3= SpriteCup[cupNum].transform.localPosition;
		vt3.x+=100;
		vt3.y+=100;
		TweenPosition tween2= TweenPosition.Begin(SpriteCup[cupNum], movingSpeed[wave], vt3);
		tween2.method= UITweener.Method.EaseInOut;
		tween2.ignoreTimeScale= false;
		
		yield return new WaitForSeconds(delayTime[wave]);
		
		// The score is stored multiplied by randomInt, so dividing recovers the count of won
		// waves, this one included; e.g. randomInt 37 and totalScore 111 shows "003".
		totalScore += 1*randomInt;
		lblTimer1.text= string.Format("{0:D3}",totalScore/randomInt);
		
		// Waves 0 to 48 move on through the base class's NewWave. The win at wave index 49 ends
		// the game. isPlaying stays false until NewWaveAfterShowingScore sets it again.
		if (wave < maxWaveCount-1)
		{
			StartCoroutine(NewWave(false, false));
			isPlaying= false;
		}
		else
		{
			EndGame(false);
			isPlaying= false;
		}
	}
	
	/// <summary>
	/// Retargets the three light tweens to fixed end angles for the chosen slot, with a short 0.1 s
	/// one-shot. In each case the light whose index matches the button ends at angle 0.
	/// </summary>
	private void playLightAnimation(int btnNum)
	{
		switch (btnNum)
		{
		case 0:
			ImgLight[0].to= new Vector3(0, 0, 0);
			ImgLight[1].to= new Vector3(0, 0, 347.83f);
			ImgLight[2].to= new Vector3(0, 0, 336.76f);
			break;
		case 1:
			ImgLight[0].to= new Vector3(0, 0, 12);
			ImgLight[1].to= new Vector3(0, 0, 0);
			ImgLight[2].to= new Vector3(0, 0, 349.11f);
			break;
		case 2:
			ImgLight[0].to= new Vector3(0, 0, 23.08f);
			ImgLight[1].to= new Vector3(0, 0, 11.16f);
			ImgLight[2].to= new Vector3(0, 0, 0);
			break;
		// Any other value restores the sweep endpoints that resetLight uses. The shown callers
		// pass only 0 to 2.
		default:
			ImgLight[0].to= new Vector3(0, 0, 300);
			ImgLight[1].to= new Vector3(0, 0, 60);
			ImgLight[2].to= new Vector3(0, 0, 60);
			break;
		}
		// The duration and style are overwritten here, so resetLight must run before the next wave
		// to bring back the slow ping-pong sweep.
		ImgLight[0].duration= 0.1f;
		ImgLight[1].duration= 0.1f;
		ImgLight[2].duration= 0.1f;
		
		ImgLight[0].style= UITweener.Style.Once;
		ImgLight[1].style= UITweener.Style.Once;
		ImgLight[2].style= UITweener.Style.Once;
		
	}
	
	/// <summary>
	/// Puts all three lights back into disabled ping-pong sweeps with different speeds (1.5, 1.75
	/// and 1.0 s). moveCupsAnimation re-enables them when the next shuffle ends.
	/// </summary>
	private void resetLight()
	{
		ImgLight[0].enabled= false;
		ImgLight[1].enabled= false;
		ImgLight[2].enabled= false;
		
		ImgLight[0].from= new Vector3(0, 0, 300);
		ImgLight[1].from= new Vector3(0, 0, 60);
		ImgLight[2].from= new Vector3(0, 0, 60);
		
		ImgLight[0].to= new Vector3(0, 0, 60);
		ImgLight[1].to= new Vector3(0, 0, 300);
		ImgLight[2].to= new Vector3(0, 0, 300);
		
		ImgLight[0].duration= 1.5f;
		ImgLight[1].duration= 1.75f;
		ImgLight[2].duration= 1.0f;
		
		ImgLight[0].style= UITweener.Style.PingPong;
		ImgLight[1].style= UITweener.Style.PingPong;
		ImgLight[2].style= UITweener.Style.PingPong;
		
		ImgLight[0].Reset();
		ImgLight[1].Reset();
		ImgLight[2].Reset();
	}
	
	/// <summary>
	/// Handles a wrong pick: notifies the base class, lifts the chosen empty cup, shows the cross,
	/// reveals the coin's cup, then ends the game as failed. The steps are spaced by the wave
	/// delay, then 0.5 s, then 0.5 s.
	/// </summary>
	IEnumerator Failed(int cupNum, int btnNum)
	{
		FailGame();
		isPlaying= false;
		
		Quaternion rotation = Quaternion.identity;
		//animate
		rotation.eulerAngles = new Vector3(0, 0, -45);
		TweenRotation tween= TweenRotation.Begin(SpriteCup[cupNum], movingSpeed[wave], rotation);
		tween.method= UITweener.Method.EaseInOut;
		tween.ignoreTimeScale= false;
		Vector3 vt3= SpriteCup[cupNum].transform.localPosition;
		vt3.x+=100;
		vt3.y+=100;
		TweenPosition tween2= TweenPosition.Begin(SpriteCup[cupNum], movingSpeed[wave], vt3);
		tween2.method= UITweener.Method.EaseInOut;
		tween2.ignoreTimeScale= false;
		
		yield return new WaitForSeconds(delayTime[wave]);
		
		StartCoroutine(showCross());
		
		yield return new WaitForSeconds(0.5f);
		
		// Started as a separate coroutine. It finishes in one frame, so the following 0.5 s wait
		// is the time the player sees the revealed coin before EndGame.
		StartCoroutine(ShowRightCup());
		
		yield return new WaitForSeconds(0.5f);
		
		EndGame(true);
		
		isPlaying= false;
	}
	
	/// <summary>
	/// Finds the cup that holds the coin and lifts it with the coin drawn at its final slot. If
	/// more than one cup had hasCoin, the highest index would win, but between restarts only
	/// SpriteCup[coinPosID] gets the flag.
	/// </summary>
	IEnumerator ShowRightCup()
	{
		//search for the right cup
		int cupNum=0;
		int coinNum=0;
		
		CUPS_Cup cup0=SpriteCup[0].GetComponent<CUPS_Cup>();
		CUPS_Cup cup1=SpriteCup[1].GetComponent<CUPS_Cup>();
		CUPS_Cup cup2=SpriteCup[2].GetComponent<CUPS_Cup>();
		
		if (cup0.hasCoin)
		{
			cupNum=0;
		}
		
		if (cup1.hasCoin)
		{
			cupNum=1;
		}
		
		if (cup2.hasCoin)
		{
			cupNum=2;
		}
		
		// The coin goes under the slot that cup ended in at this wave's last step, not under its
		// starting slot.
		switch (cupNum)
		{
		case 0:
			coinNum=cups0[wave][cups0[wave].Length-1];
			break;
		case 1:
			coinNum=cups1[wave][cups1[wave].Length-1];
			break;
		case 2:
			coinNum=cups2[wave][cups2[wave].Length-1];
			break;
		}
		
		SpriteCoin.SetActive(true);
		SpriteCoin.transform.localPosition= coinsPos[coinNum].localPosition;
		
		Quaternion rotation = Quaternion.identity;
		//animate
		rotation.eulerAngles = new Vector3(0, 0, -45);
		TweenRotation tween= TweenRotation.Begin(SpriteCup[cupNum], movingSpeed[wave], rotation);
		tween.method= UITweener.Method.EaseInOut;
		tween.ignoreTimeScale= false;	
		Vector3 vt3= SpriteCup[cupNum].transform.localPosition;
		vt3.x+=100;
		vt3.y+=100;
		TweenPosition tween2= TweenPosition.Begin(SpriteCup[cupNum], movingSpeed[wave], vt3);
		tween2.method= UITweener.Method.EaseInOut;
		tween2.ignoreTimeScale= false;
		
		// A zero-second wait just ends the coroutine on the first resume. All visible work happens
		// before it.
		yield return new WaitForSeconds(0);		
	}
	
	/// <summary>
	/// Stops every tween and coroutine before resetting, so a shuffle in progress cannot keep
	/// moving cups after they are put back. It then clears the score and wave state and regenerates
	/// the whole game.
	/// </summary>
	public override void RestartGame()
	{
		stopAllTween();
		StopAllCoroutines();
		base.RestartGame();
		isPlaying= false;
		
		// Unity's integer Range excludes the upper bound, so the factor is 1 to 9998 and never
		// zero, which keeps every later division defined.
		randomInt=UnityEngine.Random.Range(1,9999);
		totalScore= 0*randomInt;
		
		wave=0;
		totalTimeSpent=0;
		waveTimeSpent= 0;
		hasFailed= false;

		curStep= 0;
		
		// 0 divided by randomInt displays as "000".
		lblTimer1.text= string.Format("{0:D3}",totalScore/randomInt);

		// Clears the coin flag on all three cups. startCups sets it again for coinPosID.
		for (int i=0; i<=maxCups; i++)
		{
			CUPS_Cup cup=SpriteCup[i].GetComponent<CUPS_Cup>();
			cup.hasCoin=false;
		}
		isCountingTime= false;
		// The order matters: cups go back to slots 0 to 2 before resetCupMove plans shuffles that
		// assume wave 0 starts from those slots.
		resetPosition();
		resetCupMove();
		resetLight();
	}
	
	/// <summary>
	/// Every won wave is reported to the base class as worth 1.
	/// </summary>
	protected override int CalculateWaveScore()
	{
		return 1;
	}
	
	/// <summary>
	/// Called by the base class after a won wave. It advances the wave, clears the per-wave timer,
	/// failure flag and step counter, and replays the coin reveal under the same coin cup.
	/// coinPosID is not redrawn between waves.
	/// </summary>
	protected override void NewWaveAfterShowingScore()
	{
		wave++;
		isPlaying= true;
		isCountingTime= false;
		waveTimeSpent= 0;
		hasFailed= false;

		curStep= 0;
		isCountingTime= false;
		StartCoroutine(startCups(coinPosID));
		
		resetLight();
	}
	
	/// <summary>
	/// Recovers the plain wave count by dividing out randomInt, and passes both the count and the
	/// scaled values to gameUtil's check.
	/// </summary>
	protected override void SetScore()
	{
		gameUtil.gameScore=totalScore/randomInt;
		gameUtil.checkScoreHackForPoint((int)gameUtil.gameScore, totalScore, randomInt);
	}
	
	/// <summary>
	/// Puts cup i back on slot i with no tilt, undoing any lift and shuffle. It is used only on
	/// restart.
	/// </summary>
	private void resetPosition()
	{
		SpriteCup[0].transform.localPosition= cupsPos[0].localPosition;
		SpriteCup[1].transform.localPosition= cupsPos[1].localPosition;
		SpriteCup[2].transform.localPosition= cupsPos[2].localPosition;
		
		Quaternion quat = Quaternion.identity;
		quat.eulerAngles = new Vector3(0, 0, 0);
		SpriteCup[0].transform.eulerAngles= quat.eulerAngles;
		SpriteCup[1].transform.eulerAngles= quat.eulerAngles;
		SpriteCup[2].transform.eulerAngles= quat.eulerAngles;
	}
	
	/// <summary>
	/// Pre-plans every wave's shuffle by rejection sampling. Cup 1 is redrawn until it differs from
	/// cup 0, and cup 2 until it differs from both, so each step is a permutation of 0 to 2.
	/// </summary>
	private void resetCupMove()
	{
		coinPosID= UnityEngine.Random.Range(0,3);
		
		for (int i=0; i<maxWaveCount; i++)
		{
			for (int j=0; j<cups0[i].Length; j++)
			{
				cups0[i][j]=UnityEngine.Random.Range(0,3);
				cups1[i][j]=UnityEngine.Random.Range(0,3);
				cups2[i][j]=UnityEngine.Random.Range(0,3);
				// This always terminates with probability 1, since two of the three values are
				// acceptable. For example, if cup 0 draws 2, cup 1 keeps drawing until it gets 0
				// or 1.
				while (cups1[i][j] == cups0[i][j])
				{
					cups1[i][j]=UnityEngine.Random.Range(0,3);
				}
				
				// Only one value is left for cup 2 here: if cups 0 and 1 hold 2 and 0, it must
				// draw 1.
				while (cups2[i][j] == cups1[i][j] || cups2[i][j] == cups0[i][j])
				{
					cups2[i][j]=UnityEngine.Random.Range(0,3);
				}
				if (j!=0)
				{
					// Redraws the whole permutation while it repeats the previous step, so every
					// step after the first moves at least two cups. Step 0 is not compared with
					// the previous wave's last step, so a wave's first step can leave every cup
					// where it is.
					while (cups0[i][j] == cups0[i][j-1] && cups1[i][j] == cups1[i][j-1] && cups2[i][j] == cups2[i][j-1])
					{
						cups0[i][j]=UnityEngine.Random.Range(0,3);
						cups1[i][j]=UnityEngine.Random.Range(0,3);
						cups2[i][j]=UnityEngine.Random.Range(0,3);
						while (cups1[i][j] == cups0[i][j])
						{
							cups1[i][j]=UnityEngine.Random.Range(0,3);
						}
				
						while (cups2[i][j] == cups1[i][j] || cups2[i][j] == cups0[i][j])
						{
							cups2[i][j]=UnityEngine.Random.Range(0,3);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Disables the position, rotation and transform tweens on every object tagged "tween", so none
	/// keep running across a restart. Cups need that tag to be stopped here.
	/// </summary>
	private void stopAllTween()
	{
		GameObject [] tweenObjs= GameObject.FindGameObjectsWithTag("tween");
		foreach (GameObject obj in tweenObjs)
		{
			TweenPosition tp= obj.GetComponent<TweenPosition>();
			// Unity's bool conversion of a component is false when it is missing, so objects
			// without a given tween type are skipped.
			if (tp)
			{
				tp.enabled= false;
			}
			TweenRotation tr= obj.GetComponent<TweenRotation>();
			if (tr)
			{
				tr.enabled= false;
			}
			TweenTransform tt= obj.GetComponent<TweenTransform>();
			if (tt)
			{
				tt.enabled= false;
			}
		}
	}
}
