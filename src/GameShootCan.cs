/*
 * Runs a can-shooting game: each wave lines up a number of cans taken from a shuffled list, and
 * any button press fires one shot. Shots knock the cans over in array order, and firing more shots
 * than there are cans fails the wave. The wave timer and total time are kept multiplied by
 * randomInt, which is chosen on each restart, and are divided back before being shown or scored.
 * buildCan, BtnClicked and checkAns share shotBullets and currentCanObjs, and checkAns decides
 * whether the game moves on, ends or fails once the shot count reaches the can count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameShootCan : GameBase
{
    private int wave;
    private int maxWaveCount;

    private bool isCountingTime;
    private float totalTimeSpent;
    private float waveTimeSpent;

    private bool hasFailed;

    public AudioClip audioShoot;

    public GameObject[] ImgCan;
    public GameObject ImgHole;

    private SC_Can[] currentCanObjs;
    private int shotBullets;
    /// <summary>
    /// Can count for each wave; RestartGame shuffles it, so waves come in a new order each game
    /// while the total stays twelve waves.
    /// </summary>
    private int[] canAmounts ;
    private int randomInt ;
    /// <summary>
    /// Sprite set used for the previous wave's cans, -1 after a restart so any set may be picked
    /// first.
    /// </summary>
    private int canType = -1;

    protected override void Start()
    {
        base.Start();
        canAmounts = new int[] {2,4,4,5,5,
            6,7,8,9,10,
            11,11};
        maxWaveCount = canAmounts.Length;
        RestartGame();
    }

    protected override void StartGame()
    {
        isCountingTime = true;
        isPlaying = true;

        currentCanObjs = buildCan();
    }
    void Update()
    {
        if (isCountingTime)
        {
            // The timer runs scaled by randomInt; for the label it is divided back into
            // milliseconds, e.g. randomInt 7 after 1.5 s stores 10.5 and shows 10.5*1000/7 = 1500
            // as "1500".
            waveTimeSpent += Time.deltaTime*randomInt;
            lblTimer1.text = string.Format("{0:D4}",(int)(waveTimeSpent*1000/randomInt));
            // Caps the wave time at 9.9999 s (scaled), so the label never goes past "9999".
            if( waveTimeSpent >= 9.9999f*randomInt)
            {
                waveTimeSpent = 9.9999f*randomInt;
                lblTimer1.text = string.Format("{0:D4}",(int)(waveTimeSpent*1000/randomInt));
            }
        }
    }
    /// <summary>
    /// Picks a can sprite set different from the last wave's and one of ten layout patterns, then
    /// places canAmounts[wave] cans on scene markers named by pattern and position. For 4 cans,
    /// cans[0] sits on pos4 with depth 4 and cans[3] on pos1 with depth 1, so the first can to be
    /// shot is drawn on top.
    /// </summary>
    SC_Can[] buildCan()
    {
        int tempOldType = canType;
        canType = UnityEngine.Random.Range(0,3);
        // Redraws until the set differs from the previous one; with three sets this always ends.
        while(canType == tempOldType)
        {
            canType = UnityEngine.Random.Range(0,3);
        }
        int rngPatt = UnityEngine.Random.Range(0,10);
        SC_Can[] cans = new SC_Can[canAmounts[wave]];
        for (int i = 0; i < cans.Length; i++)
        {
            GameObject img = (GameObject)Instantiate(ImgCan[canType]);
            img.transform.parent = transform;
            img.transform.localScale = ImgCan[canType].transform.localScale;
            img.transform.localPosition = GameObject.Find("Patt" + rngPatt + "pos" + (cans.Length - i)).transform.localPosition;
            UISprite scriptSprite = img.GetComponent<UISprite>();
            scriptSprite.depth = cans.Length - i;
            cans[i] = img.GetComponent<SC_Can>();

        }
        return cans;
    }
    /// <summary>
    /// Acts only when the shot count equals the can count: it stops the timer, banks the time, and
    /// waits 0.5 s. If another shot came in during that wait, shotBullets is now higher and the
    /// wave fails; otherwise the next wave starts or, on the last wave, the game ends. Each shot
    /// starts its own check, but only the one that saw an exact match does anything.
    /// </summary>
    IEnumerator checkAns()
    {

        if (shotBullets == currentCanObjs.Length)
        {
            isCountingTime = false;
            totalTimeSpent = totalTimeSpent + waveTimeSpent;
            yield return new WaitForSeconds(0.5f);
            if (shotBullets == currentCanObjs.Length)
            {
                if (wave < (maxWaveCount - 1))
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
            else
            {
                hasFailed = true;
                // Arcade mode ends the game directly instead of showing the fail dialog; hasFailed
                // still makes SetScore use 9999.
                if (!gameUtil.isArcadeMode)
                {
                    SetInstantFailMessage(Localization.instance.Get("lv_ShootCan_fail")); 
                    StartCoroutine(Failed());
                }
                else
                {
                    EndGame(true);
                    isPlaying = false;
                }
            }
        }

        yield return new WaitForSeconds(0f);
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
    /// <summary>
    /// All three buttons fire the same shot, so num is unused here.
    /// </summary>
    void BtnClicked(int num)
    {
        if (isPlaying)
        {
            if (shotBullets < currentCanObjs.Length)
            {
                AudioUtil.GetInstance().PlaySoundEffect(audioShoot);
                GameObject img = (GameObject)Instantiate(ImgHole);
                img.transform.parent = transform;
                img.transform.localScale = ImgHole.transform.localScale;
                // Shots hit cans in array order: the hole is placed on the next can, enabling its
                // SC_Can starts the knock-over, and depth 0 puts the can behind the others.
                img.transform.localPosition = currentCanObjs[shotBullets].gameObject.transform.localPosition;
                currentCanObjs[shotBullets].enabled = true;
                UISprite scriptSprite = currentCanObjs[shotBullets].gameObject.GetComponent<UISprite>();
                scriptSprite.depth = 0;
                shotBullets++;
            }
            else
            {
                // An extra shot lands at a random spot and its hole is kept and faded instead of
                // auto-destroyed; setting the flag right after Instantiate works because SC_Hole
                // reads it in Start, which runs later.
                shotBullets++;
                GameObject img = (GameObject)Instantiate(ImgHole);
                img.transform.parent = transform;
                img.transform.localScale = ImgHole.transform.localScale;
                img.transform.localPosition = new Vector3(UnityEngine.Random.Range(-300.0f, 300.0f), UnityEngine.Random.Range(-200.0f, 200.0f), 1f);

                SC_Hole scriptHole = img.GetComponent<SC_Hole>();
                scriptHole.autoDestroy = false;
                
            }


            StartCoroutine(checkAns());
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
    void BtnReleased(int num)
    {
        if (isCountingTime)
        {
        }
    }

    public override void BtnReplayClicked()
    {
        // Replay is ignored between waves, when neither play nor the out dialog is active.
        if (isPlaying || dialogOut.gameObject.activeSelf)
        {
            base.BtnReplayClicked();
        }
    }

    public override void RestartGame()
    {
        StopAllCoroutines();
        base.RestartGame();
        destroyClone();
        // New multiplier for this game; every timer value until the next restart is stored
        // multiplied by it.
        randomInt = UnityEngine.Random.Range(1,9999);
        isPlaying = false;
        isCountingTime = false;
        hasFailed = false;
        totalTimeSpent = 0;
        waveTimeSpent = 0*randomInt;
        wave = 0;

        lblTimer1.text = string.Format("{0:D4}",(int)(waveTimeSpent/randomInt));

        // Shuffles in place, so the order keeps changing from game to game.
        ShuffleArray(canAmounts);

        shotBullets = 0;
        canType = -1;
    }

    protected override int CalculateWaveScore()
    {
        int score = 0;
        // Wave time under 1.2 s scores 1, under 1.8 s scores 2, otherwise 0, with the limits
        // scaled like the stored time.
        if (waveTimeSpent < 1.2f*randomInt)
        {
            score = 1;
        }
        else if (waveTimeSpent < 1.8f*randomInt)
        {
            score = 2;
        }

        return score;
    }

    /// <summary>
    /// Builds the next wave's cans and resets the shot count, then restarts the timer; wave must be
    /// below maxWaveCount-1, which checkAns checks first.
    /// </summary>
    protected override void NewWaveAfterShowingScore()
    {
        isPlaying = true;
        wave++;
        isCountingTime = false;
        waveTimeSpent = 0f*randomInt;
        lblTimer1.text = string.Format("{0:D4}",(int)(waveTimeSpent/randomInt));

        currentCanObjs = buildCan();
        shotBullets = 0;
        isCountingTime = true;
        hasFailed = false;
    }
    protected override void SetScore()
    {
        if (!hasFailed)
        {
            // Average wave time in milliseconds, cut to hundredths of a second, e.g. an unscaled
            // total of 15.678 s becomes 15.67, then 15670/12 = 1305.
            gameUtil.gameScore = (int)((totalTimeSpent/randomInt - (float)(totalTimeSpent/randomInt % 0.01))*1000/maxWaveCount);
            gameUtil.checkScoreHackForTimer2( (int)gameUtil.gameScore, totalTimeSpent, randomInt, maxWaveCount ); 
        }
        else
        {
            // A failed game gets a fixed score of 9999 instead of a time.
            gameUtil.gameScore = 9999;
        }
    }

    /// <summary>
    /// Marks the game failed, records the score, shows the result dialog after 0.5 s and then stops
    /// the remaining coroutines.
    /// </summary>
    private IEnumerator Failed()
    {
        FailGame();
        isPlaying = false;
        SetScore();
        yield return new WaitForSeconds(.5f);
        dialogOut.gameObject.SetActive(true);
        StopAllCoroutines();
    }

    /// <summary>
    /// Calls Reset on position, rotation and transform tweens of every object tagged tween.
    /// </summary>
    void resetAllTween()
    {
        GameObject[] tmpArray = GameObject.FindGameObjectsWithTag("tween");
        TweenPosition tmpTweenPosition;
        TweenRotation tmpTweenRatation;
        TweenTransform tmpTweenTransform;
        foreach (GameObject i in tmpArray)
        {
            tmpTweenPosition = i.GetComponent<TweenPosition>();
            if (tmpTweenPosition)
            {
                tmpTweenPosition.Reset();
            }
            tmpTweenRatation = i.GetComponent<TweenRotation>();
            if (tmpTweenRatation)
            {
                tmpTweenRatation.Reset();
            }
            tmpTweenTransform = i.GetComponent<TweenTransform>();
            if (tmpTweenTransform)
            {
                tmpTweenTransform.Reset();
            }
        }
    }
    void stopAllTween()
    {
        GameObject[] tmpArray = GameObject.FindGameObjectsWithTag("tween");
        TweenPosition tmpTweenPosition;
        TweenRotation tmpTweenRatation;
        TweenTransform tmpTweenTransform;
        foreach (GameObject i in tmpArray)
        {
            tmpTweenPosition = i.GetComponent<TweenPosition>();
            if (tmpTweenPosition)
            {
                tmpTweenPosition.enabled = false;
            }
            tmpTweenRatation = i.GetComponent<TweenRotation>();
            if (tmpTweenRatation)
            {
                tmpTweenRatation.enabled = false;
            }
            tmpTweenTransform = i.GetComponent<TweenTransform>();
            if (tmpTweenTransform)
            {
                tmpTweenTransform.enabled = false;
            }
        }
    }
    void destroyClone()
    {
        GameObject[] tmpArray = GameObject.FindGameObjectsWithTag("clone");
        foreach (Object i in tmpArray)
        {
            Destroy(i);
        }
    }
    /// <summary>
    /// In-place shuffle: each slot swaps with a random slot at or after it, since the int Range
    /// upper bound is exclusive.
    /// </summary>
    private void ShuffleArray(int[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            int temp = array[i];
            int randomIndex = UnityEngine.Random.Range(i, array.Length);
            array[i] = array[randomIndex];
            array[randomIndex] = temp;
        }
    }
}
