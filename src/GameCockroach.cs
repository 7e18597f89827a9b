/*
 * Two tap-timing mini-games built on GameBase. In GameCockroach, three cockroaches dash toward
 * goal points at shuffled random times, and the player must press each one's button before it
 * arrives. In GameColor, a word card keeps being swapped until its word and tint match, and the
 * player must press only then. Start caches components and calls RestartGame, and Update does the
 * per-frame timing. Coroutines handle the delays, wave changes and failure, calling NewWave,
 * EndGame and FailGame from the base class. Both classes store wave time multiplied by a random
 * integer picked on restart, and divide it back out whenever the time is shown or scored.
 */
using UnityEngine;
using System.Collections;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class GameCockroach : GameBase
{

	/// <summary>
	/// Zero-based wave index; gotoNewWave ends the run once it reaches maxWaveCount - 1.
	/// </summary>
	private int wave = 0;
    /// <summary>
    /// Set by StartGame; until then Update launches no cockroach and button presses are ignored.
    /// </summary>
    private bool isStartingGame = false;
	
	/// <summary>
	/// True while a started cockroach is still alive. A kill pauses it when no started cockroach
	/// remains alive, and the next dash turns it back on.
	/// </summary>
	private bool isCountingTime = false;
	private float totalTimeSpent = 0f;
	/// <summary>
	/// Seconds of the current wave multiplied by randomInt, so divide by randomInt to get real
	/// seconds.
	/// </summary>
	private float waveTimeSpent = 0f;
    /// <summary>
    /// Unscaled seconds since the wave began, compared against CockroachDashTime to decide when
    /// each cockroach launches.
    /// </summary>
    private float waveTime = 0f;
	private int maxWaveCount = 4;
	
	private bool hasFailed = false;
	
    public GameObject[] ImgCockroach;
    private UISprite[] spriteCockroach;
    private UISpriteAnimation[] aniCockroach;
    /// <summary>
    /// Per-cockroach launch time in seconds after the wave starts, filled by randomTime.
    /// </summary>
    private float[] CockroachDashTime; 
    /// <summary>
    /// Seconds a dash takes to reach its goal. It starts at 0.7 and drops by 0.05 per wave, giving
    /// 0.7, 0.65, 0.6 and 0.55 over four waves.
    /// </summary>
    private float CockroachRunTime;
    public Transform[] cockroachStartPos;
    public Transform[] cockroachGoalPos;
    /// <summary>
    /// Positions copied onto cockroachGoalPos by resetAllPosition, so the dash targets and the fail
    /// line both come from these.
    /// </summary>
    public Transform[] cockroachTopGoalPos;
    /// <summary>
    /// Parallel flags indexed like ImgCockroach: started means the dash has begun, and dead means
    /// it was tapped.
    /// </summary>
    private bool[] isCockroachStarted;
    private bool[] isCockroachDeaded;

    public GameObject[] ImgCatHand;
    private UISprite[] spriteCatHand;
    private UISpriteAnimation[] aniCatHand;
    public GameObject[] SpriteExplosion;

    public AudioClip HitSound;

    private TweenPosition tween;

    private int randomInt;


	#region UI methods
	// initialize the game
	protected override void Start()
	{
        base.Start();

        // Every per-cockroach array takes its length from ImgCockroach, so the Transform arrays
        // and ImgCatHand/SpriteExplosion are indexed by the same number.
        CockroachDashTime = new float[ImgCockroach.Length];
        isCockroachStarted = new bool[ImgCockroach.Length];
        isCockroachDeaded = new bool[ImgCockroach.Length];
        spriteCockroach = new UISprite[ImgCockroach.Length];
        aniCockroach = new UISpriteAnimation[ImgCockroach.Length];
        spriteCatHand = new UISprite[ImgCatHand.Length];
        aniCatHand = new UISpriteAnimation[ImgCatHand.Length];
            for (int i = 0; i < ImgCockroach.Length; i++)
            {
                spriteCockroach[i] = ImgCockroach[i].GetComponent<UISprite>();
                aniCockroach[i] = ImgCockroach[i].GetComponent<UISpriteAnimation>();
            }

            for (int i = 0; i < ImgCatHand.Length; i++)
            {
                spriteCatHand[i] = ImgCatHand[i].GetComponent<UISprite>();
                aniCatHand[i] = ImgCatHand[i].GetComponent<UISpriteAnimation>();
            }


        RestartGame();
	}
	
	// start the game
	protected override void StartGame()
	{
        // Only isStartingGame gates the dash schedule in Update; isPlaying is kept for GameBase
        // and BtnReplayClicked.
        isStartingGame = true;

		isPlaying = true;
	}

    void Update()
    {
        if (isStartingGame && !hasFailed)
        {
            waveTime += Time.deltaTime;

            // Each cockroach launches once, on the first frame where waveTime reaches its
            // scheduled time.
            for (int i = 0; i < ImgCockroach.Length; i++)
            {
                if (!isCockroachStarted[i] && waveTime >= CockroachDashTime[i])
                {
                    isCockroachStarted[i] = true;
                    CockroachDash(i);
                }
            }
        }

        if (isCountingTime && !hasFailed)
        {
            // add the current time with regards to speed
            waveTimeSpent += Time.deltaTime * randomInt;
            // Undoes the randomInt scaling and shows milliseconds with at least four digits. For
            // example, 1.234 scaled seconds shows "1234".
            lblTimer1.text = string.Format("{0:D4}", (int)((waveTimeSpent / randomInt) * 1000f));
        }

        // Runs every frame, so a cockroach reaching its goal line fails the game even while the
        // timer is paused.
        checkFail();

    }

    private void CockroachDash(int num)
    {
        setAnimationForCockroach(num, "cockroach_fly-");

        // The tween targets the goal position as it is at launch time. It is tagged "tween" so
        // stopAllTween can find it on restart.
        tween = TweenPosition.Begin(ImgCockroach[num], CockroachRunTime,cockroachGoalPos[num].localPosition);
        tween.method = UITweener.Method.Linear;
        tween.ignoreTimeScale = false;
        ImgCockroach[num].tag = "tween";

        // Resumes the wave timer on any launch, including when an earlier cockroach was already
        // killed.
        isCountingTime = true;
       
    }

    virtual protected IEnumerator killCockroachDash(int num)
    {
        // A zero-length tween to the current position freezes the cockroach where it was hit.
        tween = TweenPosition.Begin(ImgCockroach[num], 0, ImgCockroach[num].transform.localPosition);
        tween.ignoreTimeScale = false;
        ImgCockroach[num].tag = "tween";

        // Moves the cat hand to the cockroach's height plus 75 units, keeping the hand's own x and
        // z.
        ImgCatHand[num].transform.localPosition = new Vector3(ImgCatHand[num].transform.localPosition.x, ImgCockroach[num].transform.localPosition.y + 75f, ImgCatHand[num].transform.localPosition.z);
        ImgCatHand[num].SetActive(true);

        setAnimationForCockroach(num, "cockroach_dead-");
        isCockroachDeaded[num] = true;
        

        // The timer pauses only if no other started cockroach is still running; cockroaches not
        // yet launched do not hold it on.
        if (canStopCounting())
        {
            isCountingTime = false;
        }

        yield return new WaitForSeconds(0.1f);

        SpriteExplosion[num].SetActive(true);
        SpriteExplosion[num].transform.localPosition = ImgCockroach[num].transform.localPosition;
        // playSoundEffect
        AudioUtil.GetInstance().PlaySoundEffect(HitSound);

        // Always started, but stopCounter only advances the wave when every cockroach is dead.
        StartCoroutine(stopCounter());

        yield return new WaitForSeconds(0.2f);

        SpriteExplosion[num].SetActive(false);

    }


    /// <summary>
    /// True only when every cockroach, launched or not, has been killed; this is stricter than
    /// canStopCounting.
    /// </summary>
    private bool isAllDeath()
    {
        for (int i = 0; i < ImgCockroach.Length; i++)
        {
            if (!isCockroachDeaded[i])
            {
                return false;
            }
        }
        return true;
    }


    virtual protected IEnumerator stopCounter()
    {
        if (isAllDeath())
        {
            isCountingTime = false;

            // Waits half a second after the last kill before the wave changes; gotoNewWave checks
            // again that all are dead.
            yield return new WaitForSeconds(0.5f);

            gotoNewWave();
        }

    }

    private void gotoNewWave()
    {
        if (isAllDeath())
        {
            // Adds the scaled wave time to the run total, which SetScore averages.
            totalTimeSpent += waveTimeSpent;
            // With maxWaveCount 4, waves 0 to 2 go to a new wave and wave 3 ends the game.
            if (wave < maxWaveCount - 1)
            {
                StartCoroutine(NewWave(true, false));
                isPlaying = false;
            }
            else
            {
                EndGame(true);
                isPlaying = false;
            }
        }
    }


    private void resetPosition()
    {
        for (int i = 0; i < ImgCockroach.Length; i++)
        {
            // Uses world positions, so each cockroach lands exactly on its start marker whatever
            // its parent is.
            ImgCockroach[i].transform.position = cockroachStartPos[i].position;
        }
    }

    virtual protected IEnumerator resetAllPosition()
    {
        // Waits 0.01 seconds, then resets the cockroaches again and moves each goal to its top
        // goal marker.
        yield return new WaitForSeconds(0.01f);
        resetPosition();

        for (int i = 0; i < cockroachGoalPos.Length; i++)
        {
            cockroachGoalPos[i].transform.position = cockroachTopGoalPos[i].transform.position;
        }
    }

    /// <summary>
    /// Writes only entries 0 to 2, so the schedule covers three cockroaches.
    /// </summary>
    private void randomTime()
    {
        // The first launch is in [0.5, 4) seconds, and each later one comes 1 to 2 seconds after
        // the one before. For example, 1.2, 2.7 and 4.1, which the shuffle then hands out to
        // random cockroaches.
        CockroachDashTime[0] = UnityEngine.Random.Range(0.5f, dashTimeRange);
        CockroachDashTime[1] = CockroachDashTime[0] + UnityEngine.Random.Range(1.0f, 2.0f);
        CockroachDashTime[2] = CockroachDashTime[1] + UnityEngine.Random.Range(1.0f, 2.0f);

        ShuffleArrayForFloat(CockroachDashTime);
    }

    private bool canStopCounting()
    {
        for (int i = 0; i < ImgCockroach.Length; i++)
        {
            // A cockroach that has launched and is still alive keeps the timer running.
            if (isCockroachStarted[i] && !isCockroachDeaded[i])
            {
                return false;
            }
        }

        return true;
    }

    private void checkFail()
    {
        for (int i = 0; i < ImgCockroach.Length; i++)
        {
            if (!hasFailed)
            {
                // Fails as soon as a cockroach's local y reaches its goal's local y, which assumes
                // the dashes move upward.
                if (ImgCockroach[i].transform.localPosition.y >= cockroachGoalPos[i].localPosition.y)
                {
                    isCountingTime = false;
                    hasFailed = true;

                    // Outside arcade mode, a fail message and the fail dialog are shown. In arcade
                    // mode the run ends through EndGame instead.
                    if (!gameUtil.isArcadeMode)
                    {
                        SetInstantFailMessage(Localization.instance.Get("lv_Cockroach_fail_1"));
                        StartCoroutine(Failed());
                    }
                    else
                    {
                        EndGame(true);
                        isPlaying = false;
                    }
                    
                }    
            }
        }

    }

    private float dashTimeRange = 4f;
    #endregion

    #region Animation
    private void setAnimationForCockroach(int num, string s)
    {
        // Shows frame 1 of the chosen sequence ("still", "fly" or "dead") and restarts the
        // animation looping over every sprite with that prefix.
        spriteCockroach[num].spriteName = s + "1";
        aniCockroach[num].loop = true;
        aniCockroach[num].namePrefix = s;
        aniCockroach[num].Reset();
        aniCockroach[num].enabled = true;
    }

    private void resetAnimationForcCatHand(int num)
    {
        // Puts the cat hand back on its first frame so the swipe plays from the start the next
        // time it is shown.
        spriteCatHand[num].spriteName = "cockroach_cat-hand-1";
        aniCatHand[num].Reset();
        aniCatHand[num].enabled = true;
    }
    #endregion

    #region button click
    /// <summary>
    /// Buttons 0, 1 and 2 map to the cockroach at the same index.
    /// </summary>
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
        if (!hasFailed && isStartingGame)
        {
            // Pressing a button for a cockroach that is already dead does nothing.
            if (isCockroachStarted[num] && !isCockroachDeaded[num])
            {
                StartCoroutine(killCockroachDash(num));
            }

            // Pressing a button before its cockroach has launched counts as a fail with its own
            // message.
            if (!isCockroachStarted[num])
            {
                isCountingTime = false;
                hasFailed = true;
                if (!gameUtil.isArcadeMode)
                {
                    SetInstantFailMessage(Localization.instance.Get("lv_Cockroach_fail_2"));
                    StartCoroutine(Failed());
                }
                else
                {
                    EndGame(true);
                    isPlaying = false;
                }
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

    private void BtnReleased(int num)
    {
        if (isStartingGame)
        {
            
        }
    }
    #endregion
    
    // replay the current game
    #region Event handling daemon
    public override void BtnReplayClicked()
	{
        // Replay only goes through while a wave is running or the fail dialog is open.
        if (isPlaying || dialogOut.gameObject.activeSelf)
        {
            base.BtnReplayClicked();
        }
	}
	#endregion

    #region in-game methods
    // restart the game
    public override void RestartGame()
	{
        // Tweens are stopped before the coroutines so no frozen or running dash carries into the
        // new run.
        stopAllTween();
        StopAllCoroutines();

		base.RestartGame();

        // A new scale factor for every run. All stored wave times are multiplied by it, and every
        // display or score divides it out again.
        randomInt = UnityEngine.Random.Range(1, 9999);
		
		isPlaying = false;
		isCountingTime = false;
		totalTimeSpent = 0f;
		waveTimeSpent = 0f * randomInt;
		wave = 0;
        isStartingGame = false;
    
		isCountingTime = false;
		lblTimer1.text = string.Format("{0:D4}", (int)(waveTimeSpent * 1000f) / randomInt);
        hasFailed = false;
        // Resets the dash speed for wave 0; NewWaveAfterShowingScore shortens it each wave.
        CockroachRunTime = 0.7f;
        for (int i = 0; i < ImgCockroach.Length; i++)
        {
            isCockroachStarted[i] = false;
            isCockroachDeaded[i] = false;
            // Resets every cockroach to unlaunched and alive, showing its idle animation.
            setAnimationForCockroach(i, "cockroach_still-");

        }
        for (int i = 0; i < ImgCatHand.Length; i++)
        {
            ImgCatHand[i].SetActive(false);
            resetAnimationForcCatHand(i);
        }

        waveTime = 0f;
        // A fresh random launch schedule is made before the first wave.
        randomTime();
        
        resetPosition();
        StartCoroutine(resetAllPosition());
    }
	
	// calculate the score if this wave were to end
	protected override int CalculateWaveScore()
	{
        int tempScore = 0;
		// Compares against randomInt-scaled seconds: under 1 second gives 1, under 3 seconds gives
		// 2, and anything slower gives 0.
		if (waveTimeSpent < 1f * randomInt)
		{
			tempScore = 1;
		}
		else if (waveTimeSpent < 3f * randomInt)
		{
			tempScore = 2;
		}
		
		return tempScore;
	}
	
	// new wave after be clicked on btnNext, when showing the score dialog box
	protected override void NewWaveAfterShowingScore()
	{
		wave++;
        isPlaying = true;
        isCountingTime = false;
		// Multiplying zero by randomInt keeps the field in the same scaled units as during play.
		waveTimeSpent = 0 * randomInt;
		lblTimer1.text = string.Format("{0:D4}", (int)((waveTimeSpent / randomInt) * 1000f));
        hasFailed = false;
        // Each wave the dash is 0.05 seconds shorter, so the cockroaches cross faster.
        CockroachRunTime -= 0.05f;

        for (int i = 0; i < ImgCockroach.Length; i++)
        {
            isCockroachStarted[i] = false;
            isCockroachDeaded[i] = false;
            setAnimationForCockroach(i, "cockroach_still-");

        }
        for (int i = 0; i < ImgCatHand.Length; i++)
        {
            ImgCatHand[i].SetActive(false);
            resetAnimationForcCatHand(i);
        }
        waveTime = 0f;
        randomTime();
        // Goal positions are not reset here, so they keep the top-goal values set on restart.
        resetPosition();
    }
	
	// set score for server and display score in dialog box
	override protected void SetScore()
	{
		if (!hasFailed)
		{
			// Turns total seconds into average milliseconds per wave, dropping anything below 0.01
			// seconds. For example, 2.3456 seconds becomes 2.34, then 2340 ms, then 2340 / 4 =
			// 585.
			gameUtil.gameScore = (int)(((totalTimeSpent / randomInt) - (float)((totalTimeSpent / randomInt) % 0.01)) * 1000f / maxWaveCount);
            gameUtil.checkScoreHackForTimer2((int)(gameUtil.gameScore), totalTimeSpent, randomInt, maxWaveCount);
		}
		else
		{
			// Any failed run records 9999.
			gameUtil.gameScore = 9999f;
		}
	}

    private IEnumerator Failed()
    {
        FailGame();
        isPlaying = false;
        // Because hasFailed is already true on every path here, the score is set to 9999.
        SetScore();

        yield return new WaitForSeconds(0.5f);

        dialogOut.gameObject.SetActive(true);
    }

    private void stopAllTween()
    {
        // Only objects tagged "tween" are stopped; CockroachDash and killCockroachDash add that
        // tag.
        GameObject[] go = GameObject.FindGameObjectsWithTag("tween");
        foreach (GameObject g in go)
        {
            TweenPosition tp = g.GetComponent<TweenPosition>();

            tp.enabled = false;
        }


    }

    // Fisher-Yates Shuffle
    void ShuffleArrayForFloat(float[] array)
    {
        // Position i swaps with a random index from i to the end, so every ordering of the entries
        // can come out.
        for (int i = 0; i < array.Length; i++)
        {
            float tmp = array[i];
            int r = UnityEngine.Random.Range(i, array.Length);
            array[i] = array[r];
            array[r] = tmp;
        }
    }

    #endregion
}

/// <summary>
/// Each wave shows word cards behind closing and opening cutter bars. A set number of cards whose
/// word and tint differ come first, then one matching card starts the timer, and the player must
/// press any button before pressing on a mismatch.
/// </summary>
public class GameColor : GameBase {
	
	/// <summary>
	/// Zero-based index into skipCard and the wave counter checked against maxWaveCount.
	/// </summary>
	private int wave = 0;
	private int maxWaveCount = 0;
	
	private bool isCountingTime = false;
	private float totalTimeSpent = 0f;
    /// <summary>
    /// Milliseconds of the current wave multiplied by randomInt.
    /// </summary>
    private float waveTimeSpent = 0f;
	
	private bool hasFailed = false;
	
	public GameObject[] PrefabsWord;
	/// <summary>
	/// One tint per word prefab; Start fills eight entries, so PrefabsWord needs at least eight
	/// items.
	/// </summary>
	private Color[] color;
    private int wordType;
    private int colorType;
	private GameObject oldPrefabsWord;
	
    public GameObject ImgCutterTop;
    public GameObject ImgCutterBot;
    public AudioClip audioSwip;
    public GameObject ImgCross;
    public AudioClip audioFail; 
    /// <summary>
    /// Base wait in seconds between mismatched cards; BuildWord adds up to one random second.
    /// </summary>
    private float waitingTimeForNext;

    /// <summary>
    /// Number of mismatched cards already shown in this wave.
    /// </summary>
    private int passAmount = 0;
    /// <summary>
    /// Number of mismatched cards before the matching one, one entry per wave. Its six entries also
    /// set maxWaveCount.
    /// </summary>
    private int[] skipCard;

    private int randomInt;
	// initialize the game
	protected override void Start()
	{
        base.Start();

		color = new Color[PrefabsWord.Length];
		color[0] = Color.white;
		color[1] = new Color(0.4f, 0f, 0f);
		color[2] = Color.red;
		color[3] = new Color(1f, 0.5f, 0f);
		color[4] = Color.yellow;
		color[5] = Color.green;
		color[6] = new Color(0f, 0.517f, 1f);
		// Index 1 is never picked by BuildWord, either as a word or as a tint.
		color[7] = new Color(0.6f , 0.18f, 0.86f);

        skipCard = new int[]{ 1, 2, 2, 3, 3, 5 };

        maxWaveCount = skipCard.Length;

		RestartGame();
	}
	
	// start the game
	protected override void StartGame()
	{
		isPlaying = true;
        StartCoroutine(BuildWord());
	}

    void Update()
    {
        
        // check if counting the time
		if (isCountingTime)
		{
			// add the current time with regards to speed
			waveTimeSpent += Time.deltaTime * 1000f * randomInt;
            // Shows whole milliseconds, and the check below holds the value at 9999 ms.
            lblTimer1.text = string.Format("{0:D4}", (int)(waveTimeSpent / randomInt));
			if (waveTimeSpent >= 9999 * randomInt)
			{
				waveTimeSpent = 9999 * randomInt;
				lblTimer1.text = string.Format("{0:D4}", (int)(waveTimeSpent / randomInt));
			}
		}
    }

    private IEnumerator BuildWord()
    {
        // Until passAmount reaches this wave's skipCard count, the card's word and tint must
        // differ. On that count the card matches.
        if (passAmount != skipCard[wave])
        {
            wordType = UnityEngine.Random.Range(0, PrefabsWord.Length);
            colorType = UnityEngine.Random.Range(0, color.Length);
            // Redraws until index 1 is avoided for the word and for the tint, then redraws the
            // word until it differs from the tint.
            while (wordType == 1)
            {
                wordType = UnityEngine.Random.Range(0, PrefabsWord.Length);
            }
            while (colorType == 1)
            {
                colorType = UnityEngine.Random.Range(0, color.Length);
            }
            while (wordType == colorType)
            {
                wordType = UnityEngine.Random.Range(0, PrefabsWord.Length);

                while (wordType == 1)
                {
                    wordType = UnityEngine.Random.Range(0, PrefabsWord.Length);
                }
            }
        }
        else
        {
            wordType = UnityEngine.Random.Range(0, PrefabsWord.Length);
            while (wordType == 1)
            {
                wordType = UnityEngine.Random.Range(0, PrefabsWord.Length);
            }
            // The matching card uses the same index for word and tint, which is how the rest of
            // the class tells a match.
            colorType = wordType;
        }

        // Both cutter bars grow to height 172 over 0.1 seconds to cover the card while it is
        // swapped.
        TweenParms tP1 = new TweenParms()
           .Prop("localScale", new Vector3(ImgCutterTop.transform.localScale.x, 172f, 1f))
           .Ease(EaseType.EaseInOutBack);
        HOTween.To(ImgCutterTop.gameObject.transform, 0.1f, tP1);

        TweenParms tP2 = new TweenParms()
            .Prop("localScale", new Vector3(ImgCutterBot.transform.localScale.x, 172f, 1f))
            .Ease(EaseType.EaseInOutBack);
        HOTween.To(ImgCutterBot.gameObject.transform, 0.1f, tP2);

        yield return new WaitForSeconds(0.1f);

        AudioUtil.GetInstance().PlaySoundEffect(audioSwip);

        // Only one card is kept alive: the previous one is destroyed before the next is made.
        if (oldPrefabsWord != null)
        {
            Destroy(oldPrefabsWord);
        }

        TweenParms tP3 = new TweenParms()
            .Prop("localScale", new Vector3(ImgCutterTop.transform.localScale.x, 0f, 1f))
            .Ease(EaseType.EaseInOutBack);
        HOTween.To(ImgCutterTop.gameObject.transform, 0.1f, tP3);

        TweenParms tP4 = new TweenParms()
            .Prop("localScale", new Vector3(ImgCutterBot.transform.localScale.x, 0f, 1f))
            .Ease(EaseType.EaseInOutBack);
        HOTween.To(ImgCutterBot.gameObject.transform, 0.1f, tP4);


        // The new card is parented to this object but keeps the prefab's own local scale and
        // position.
        oldPrefabsWord = (GameObject)Instantiate(PrefabsWord[wordType]);
        UISprite oldPrefabsWordSprite = oldPrefabsWord.GetComponent<UISprite>();
        oldPrefabsWordSprite.color = color[colorType];
        oldPrefabsWord.transform.parent = transform;
        oldPrefabsWord.transform.localScale = PrefabsWord[wordType].transform.localScale;
        oldPrefabsWord.transform.localPosition = PrefabsWord[wordType].transform.localPosition;


        // A mismatched card queues the next card after the wait. The chain stops if the player has
        // failed in the meantime.
        if (wordType != colorType)
        {
            yield return new WaitForSeconds(waitingTimeForNext + UnityEngine.Random.Range(0f, 1f));// random ระหว่าง 1 - 2 วิ
            if (!hasFailed)
            {
                // For example, with skipCard[wave] = 3, three mismatched cards are counted here
                // and the fourth card matches.
                passAmount++;
                StartCoroutine(BuildWord());
            }
        }
        else
        {
            // The timer starts only when the matching card appears and runs until checkAns stops
            // it.
            isCountingTime = true;

        }
    }

    private IEnumerator aniRef()
    {
        yield return new WaitForSeconds(0.1f);       
    }

	private void checkAns()
	{
		// BtnClicked calls this only while the timer runs, which is only set on a matching card.
		if (wordType != colorType)
		{
           StartCoroutine(showFail());

		}
		else
		{

			isCountingTime = false;
			// Adds this wave's scaled milliseconds to the run total averaged by SetScore.
			totalTimeSpent += waveTimeSpent;
            timer.SetActive(true);

			// With six skipCard entries, waves 0 to 4 lead to a new wave and wave 5 ends the game.
			if (wave < maxWaveCount - 1)
			{
				StartCoroutine(NewWave(false, false));
				isPlaying = false;
			}
			else
			{
				EndGame(false);
				isPlaying = false;
			}	
		}
	}

    private IEnumerator showFail()
    {
        AudioUtil.GetInstance().PlaySoundEffect(audioFail);

        hasFailed = true;
        ImgCross.SetActive(true);

        // The cross pops from 60% to full size, then settles at 80% after 0.1 seconds.
        Vector3 oriScale = ImgCross.gameObject.transform.localScale;
        ImgCross.gameObject.transform.localScale = new Vector3(oriScale.x * 0.6f, oriScale.y * 0.6f, 1f);

        TweenParms tP1 = new TweenParms()
          .Prop("localScale", new Vector3(oriScale.x * 1f, oriScale.y * 1f, 1f))
          .Ease(EaseType.EaseInOutBack);
        HOTween.To(ImgCross.gameObject.transform, 0.1f, tP1);

        TweenParms tP2 = new TweenParms()
            .Prop("localScale", new Vector3(oriScale.x * 0.8f, oriScale.y * 0.8f, 1f))
            .Ease(EaseType.EaseInOutBack).Delay(0.1f);

        HOTween.To(ImgCross.gameObject.transform, 0.1f, tP2);
        
        isCountingTime = false;
        // The cross stays on screen for 0.6 seconds before the fail message or the end of the run.
        yield return new WaitForSeconds(0.6f);
        ImgCross.SetActive(false);
        if (!gameUtil.isArcadeMode)
        {
            SetInstantFailMessage(Localization.instance.Get("lv_Color_fail"));
            StartCoroutine(Failed());
        }
        else
        {
            EndGame(true);
            isPlaying = false;
        }
        
    }
	#region button click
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
		// A press while a matching card is timed is answered. A press while mismatched cards are
		// showing fails the game at once.
		if (isPlaying && isCountingTime && !hasFailed)
		{
			checkAns();
		}
        else if (isPlaying && !isCountingTime && !hasFailed)
        {
            StartCoroutine(showFail());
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
	
	private void BtnReleased(int num)
	{
		if (isCountingTime)
		{
		}
	}
	#endregion
	
	// replay the current game
	#region Event handling daemon
	public override void BtnReplayClicked()
	{
        if (isPlaying || dialogOut.gameObject.activeSelf)
        {
            base.BtnReplayClicked();
        }
	}
	#endregion

	#region in-game methods
	// restart the game
	public override void RestartGame()
	{
        // Stops the card chain and any pending fail display before the state is reset.
        StopAllCoroutines();

		base.RestartGame();

        // Removes every object tagged "clone".
        destroyClone();
        randomInt = UnityEngine.Random.Range(1, 9999);
		
		isPlaying = false;
		isCountingTime = false;
		totalTimeSpent = 0f;
		waveTimeSpent = 0f * randomInt;
		hasFailed = false;
		wave = 0;
		lblTimer1.text = string.Format("{0:D4}", (int)(waveTimeSpent / randomInt));
        waitingTimeForNext = 1f;
        timer.SetActive(false);
        // Reshuffles the per-wave card counts, but entry 0 stays put, so the first wave always has
        // one mismatched card.
        NewShuffleArray(skipCard);
        passAmount = 0;
	}
	
	// calculate the score if this wave were to end
	protected override int CalculateWaveScore()
	{
        int tempScore = 0;
		// Compares against randomInt-scaled milliseconds: under 450 ms gives 1, under 600 ms gives
		// 2, and anything slower gives 0.
		if (waveTimeSpent < 450f * randomInt)
		{
			tempScore = 1;
		}
		else if (waveTimeSpent < 600f * randomInt)
		{
			tempScore = 2;
		}
		
		return tempScore;
	}
	
	// new wave after be clicked on btnNext, when showing the score dialog box
	protected override void NewWaveAfterShowingScore()
	{
        isPlaying = true;
		wave++;
		isCountingTime = false;
		waveTimeSpent = 0f * randomInt;
		lblTimer1.text = string.Format("{0:D4}", (int)(waveTimeSpent / randomInt));
		hasFailed = false;
        timer.SetActive(false);
        passAmount = 0;
        // Each new wave starts its own card chain; StartGame starts the chain only for the first
        // wave.
        StartCoroutine(BuildWord());
	}
	
	// set score for server and display score in dialog box
	override protected void SetScore()
	{
		if (!hasFailed)
		{
            // Average milliseconds per wave. For example, 2400 ms over six waves scores 400.
            gameUtil.gameScore = (int)((totalTimeSpent / randomInt) / maxWaveCount);
            gameUtil.checkScoreHackForTimer2ms((int)(gameUtil.gameScore), totalTimeSpent, randomInt, maxWaveCount);
		}
		else
		{
			gameUtil.gameScore = 9999f;
		}
	}

    private IEnumerator Failed()
    {
        FailGame();
        isPlaying = false;
        SetScore();


        yield return new WaitForSeconds(0.5f);

        dialogOut.gameObject.SetActive(true);
        // Stops any coroutine still running in this component once the fail dialog is shown.
        StopAllCoroutines();
    }
        
	#endregion


    #region utility methods

    /// <summary>
    /// Rewinds every tween of the three kinds found on objects tagged "tween", skipping the kinds
    /// an object lacks.
    /// </summary>
    private void resetAllTween()
    {
        GameObject[] go = GameObject.FindGameObjectsWithTag("tween");
        foreach (GameObject g in go)
        {
            TweenPosition tp = g.GetComponent<TweenPosition>();
            if (tp)
            {
                tp.Reset();
            }

            TweenRotation tr = g.GetComponent<TweenRotation>();
            if (tr)
            {
                tr.Reset();
            }

            TweenTransform tt = g.GetComponent<TweenTransform>();
            if (tt)
            {
                tt.Reset();
            }
        }
    }

    /// <summary>
    /// Disables, without rewinding, each tween of the three kinds found on objects tagged "tween".
    /// </summary>
    private void stopAllTween()
    {
        GameObject[] go = GameObject.FindGameObjectsWithTag("tween");
        foreach (GameObject g in go)
        {
            TweenPosition tp = g.GetComponent<TweenPosition>();
            if (tp)
            {
                tp.enabled = false;
            }

            TweenRotation tr = g.GetComponent<TweenRotation>();
            if (tr)
            {
                tr.enabled = false;
            }

            TweenTransform tt = g.GetComponent<TweenTransform>();
            if (tt)
            {
                tt.enabled = false;
            }
        }
        
    }

    private void destroyClone()
    {
        GameObject[] go = GameObject.FindGameObjectsWithTag("clone");
        foreach (GameObject g in go)
        {
            Destroy(g);
        }
    }
    
    // Fisher-Yates Shuffle
    private void ShuffleArray(int[] array)
	{
		// Full shuffle: every position, index 0 included, can receive any remaining entry.
		for (int i = 0; i < array.Length; i++)
		{
			int tmp = array[i];
			int r = UnityEngine.Random.Range(i, array.Length);
			array[i] = array[r];
			array[r] = tmp;
		}
	}

    // Fisher-Yates Shuffle 
    private void NewShuffleArray(int[] array)
    {
        // Starts at index 1, so array[0] never moves and only the rest is shuffled.
        for (int i = 1; i < array.Length; i++)
        {
            int tmp = array[i];
            int r = UnityEngine.Random.Range(i, array.Length);
            array[i] = array[r];
            array[r] = tmp;
        }
    }
    #endregion


}
