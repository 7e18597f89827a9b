/*
 * Runs a coin-counting game with several waves: coins drop one by one into a pig, the player picks
 * the total from three labelled buttons, and the pig then walks across the screen carrying the
 * coins. Start builds the per-wave coin and answer tables, precomputes each wave's correct total,
 * then resets through RestartGame. StartGame and NewWaveAfterShowingScore both fill the button
 * labels and start the drawCoin chain. The last coin of that chain sets isCountingTime, which
 * starts the Update timer and is the only state in which a button press is checked. checkAnswers
 * then runs showMoney, which either advances the wave or ends or fails the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameSaveMoney : GameBase
{
    /// <summary>
    /// Index of the current wave, used directly into moneyList, answersList and totalMoney, so it
    /// must stay below maxWaveCount.
    /// </summary>
    private int wave;
    private int maxWaveCount = 5;

    /// <summary>
    /// True only from the last dropped coin until an answer is pressed; it drives the Update timer
    /// and gates BtnClicked.
    /// </summary>
    private bool isCountingTime;
    /// <summary>
    /// Sums waveTimeSpent of correctly answered waves only; SetScore turns it into the game score.
    /// </summary>
    private float totalTimeSpent;
    private float waveTimeSpent;

    public UILabel lblBtnBlue;
    public UILabel lblBtnGreen;
    public UILabel lblBtnRed;

    public GameObject SpritePig;
    public Transform pigPos;
    public Transform moneyStartPos;
    public Transform moneyEndPos;
    public GameObject[] SpriteMoneyPrefab;
    public Transform[] showMoneyPos;

    /// <summary>
    /// Per wave, the coin values in drop order, where a 0 entry doubles the running total instead
    /// of adding; answersList holds the three choices shown on the red, green and blue buttons in
    /// that index order.
    /// </summary>
    private int[][] moneyList;
    private int[] totalMoney;
    private int[][] answersList;

    /// <summary>
    /// Number of pig stops in showMoneyPos, also the highest coin index showMoney looks for;
    /// currentCoin is the index of the coin being dropped.
    /// </summary>
    private int maxCoin;
    private int currentCoin;

    /// <summary>
    /// Each coin takes drawCoinTime seconds in total, of which coinSpeedOfTime is its flight from
    /// moneyStartPos to moneyEndPos.
    /// </summary>
    public float drawCoinTime = 1.0f;
    public float coinSpeedOfTime = 0.2f;

    public AudioClip insertSound;

    protected override void Start()
    {
        base.Start();
        moneyList = new int[maxWaveCount][];
        answersList = new int[maxWaveCount][];
        moneyList[0] = new int[3] { 1, 2, 3 };
        answersList[0] = new int[3] { 4, 5, 6 };
        moneyList[1] = new int[4] { 3, 2, 4, 1 };
        answersList[1] = new int[3] { 8, 10, 12 };
        moneyList[2] = new int[4] { 3, 3, 3, 0 };
        answersList[2] = new int[3] { 9, 18, 27 };
        moneyList[3] = new int[6] { 1, 1, 1, 1, 1, 2 };
        answersList[3] = new int[3] { 6, 7, 10 };
        moneyList[4] = new int[7] { 5, 3, 4, 1, 1, 1, 1 };
        answersList[4] = new int[3] { 16, 18, 21 };

        // A zero doubles the sum so far, e.g. wave 2 {3,3,3,0} gives 3+3+3=9 then 9*2=18, which
        // matches answersList[2][1], the green button; wave 0 gives 1+2+3=6, the blue button.
        totalMoney = new int[maxWaveCount];
        for (int i = 0; i < maxWaveCount; i++)
        {
            for (int j = 0; j < moneyList[i].Length; j++)
            {
                if (moneyList[i][j] == 0)
                {
                    totalMoney[i] = totalMoney[i] * 2;
                }
                else
                {
                    totalMoney[i] += moneyList[i][j];
                }
            }
        }
        // Ties the coin search in showMoney to the number of stop positions placed in the scene.
        maxCoin = showMoneyPos.Length;
        // Leaves everything at wave 0 with hidden buttons; StartGame is expected to run afterwards
        // to start the coin drop.
        RestartGame();
    }
    protected override void StartGame()
    {
        setBtnLabel();
        setBtnLabelAppear(true);

        // The coin drop runs as a chain of coroutines; buttons are shown but ignored until the
        // chain finishes.
        StartCoroutine(drawCoin());

        isPlaying = true;
    }
    void Update()
    {
        if (isCountingTime)
        {
            waveTimeSpent += Time.deltaTime;
            UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent);
        }
    }

    void setBtnLabel()
    {
        // Button order must match the index passed by BtnRedClicked (0), BtnGreenClicked (1) and
        // BtnBlueClicked (2).
        lblBtnRed.text = answersList[wave][0].ToString();
        lblBtnGreen.text = answersList[wave][1].ToString();
        lblBtnBlue.text = answersList[wave][2].ToString();
    }
    void setBtnLabelAppear(bool b)
    {
        lblBtnBlue.enabled = b;
        lblBtnGreen.enabled = b;
        lblBtnRed.enabled = b;
    }

    /// <summary>
    /// Spawns one coin for moneyList[wave][currentCoin], flies it into the pig, plays the insert
    /// sound just before it lands, and after drawCoinTime starts itself again for the next index.
    /// With the defaults 1.0 and 0.2 the sound plays at 0.1 s and the next coin starts at 1.0 s.
    /// </summary>
    protected virtual IEnumerator drawCoin()
    {
        GameObject newMoneyObj = (GameObject)Instantiate(SpriteMoneyPrefab[0]);
        newMoneyObj.transform.parent = transform;
        newMoneyObj.transform.localScale = SpriteMoneyPrefab[0].transform.localScale;
        // The name carries the coin's index so showMoney can find each coin again with
        // GameObject.Find.
        newMoneyObj.name = "coin" + currentCoin;
        UILabel scriptLabel = newMoneyObj.GetComponentInChildren<UILabel>();
        // A doubling entry gets fixed label text and shares the sprite used for unknown values.
        if (moneyList[wave][currentCoin] == 0)
        {
            scriptLabel.text = "22";
        }
        else
        {
            scriptLabel.text = moneyList[wave][currentCoin].ToString();
        }
        UISprite scriptSprite = newMoneyObj.GetComponentInChildren<UISprite>();
        switch (moneyList[wave][currentCoin])
        {
            case 0: scriptSprite.spriteName = "sm_coin_6"; break;
            case 1: scriptSprite.spriteName = "sm_coin_1"; break;
            case 2: scriptSprite.spriteName = "sm_coin_2"; break;
            case 3: scriptSprite.spriteName = "sm_coin_3"; break;
            case 4: scriptSprite.spriteName = "sm_coin_4"; break;
            case 5: scriptSprite.spriteName = "sm_coin_5"; break;
            default: scriptSprite.spriteName = "sm_coin_6"; break;
        }
        TweenTransform scriptTweenT = newMoneyObj.GetComponent<TweenTransform>();
        scriptTweenT.from = moneyStartPos;
        scriptTweenT.to = moneyEndPos;
        scriptTweenT.duration = coinSpeedOfTime;
        // The two waits add up to exactly drawCoinTime, so changing coinSpeedOfTime moves only the
        // moment the sound plays.
        yield return new WaitForSeconds(coinSpeedOfTime - 0.1f);
        AudioUtil.GetInstance().PlaySoundEffect(insertSound);
        yield return new WaitForSeconds(drawCoinTime - coinSpeedOfTime + 0.1f);

        // Only after the final coin lands does the timer start and answers become accepted.
        if (currentCoin == moneyList[wave].Length - 1)
        {
            isCountingTime = true;
        }
        if (currentCoin < moneyList[wave].Length - 1)
        {
            currentCoin++;
            StartCoroutine(drawCoin());
        }
    }

    /// <summary>
    /// Stops the timer and compares the chosen button's number with the precomputed total; num is
    /// 0, 1 or 2.
    /// </summary>
    private void checkAnswers(int num)
    {
        isCountingTime = false;
        if (totalMoney[wave] == answersList[wave][num])
        {
            // Time is added only on a correct answer, so a failed wave never adds to the score.
            totalTimeSpent += waveTimeSpent;
            StartCoroutine(showMoney(true));
        }
        else
        {
            StartCoroutine(showMoney(false));
        }
    }

    /// <summary>
    /// Shakes the pig, snaps the pig and every coin to the first stop, then walks the pig through
    /// the remaining stops, dropping one coin at each stop by only moving coins whose index is at
    /// least the current step. After a 1 s pause a win starts the next wave, or ends the game on
    /// the last wave, and a loss shows a fail message.
    /// </summary>
    protected virtual IEnumerator showMoney(bool isWin)
    {
        float movingTime = 0.01f;
        int step = 0;
        StartCoroutine(shakeOnce(coinSpeedOfTime * 0.5f));
        // Waits out the shake (coinSpeedOfTime*0.5) plus a short margin before the pig starts
        // moving.
        yield return new WaitForSeconds(coinSpeedOfTime * 0.5f + 0.1f);
        Vector3 vt3 = showMoneyPos[0].localPosition;
        vt3.z = -2f;
        TweenPosition tweenP = TweenPosition.Begin(SpritePig, 0.05f, vt3);
        // Coins beyond index maxCoin-1 are not found here and stay where they landed.
        for (int i = 0; i < maxCoin; i++)
        {
            if (GameObject.Find("coin" + i))
            {
                tweenP = TweenPosition.Begin(GameObject.Find("coin" + i), 0.05f, showMoneyPos[0].localPosition);
                tweenP.ignoreTimeScale = false;
            }
        }
        step += 1;
        yield return new WaitForSeconds(0.3f);
        // With 5 stops, steps 1 to 3 move the pig and the coins left on it, e.g. at step 2 only
        // coin2 onward follow the pig to showMoneyPos[2].
        for (; step < maxCoin - 1; step++)
        {
            vt3 = showMoneyPos[step].localPosition;
            vt3.z = -2f;
            tweenP = TweenPosition.Begin(SpritePig, movingTime, vt3);
            for (int i = 0; i < maxCoin; i++)
            {
                if (i >= step && GameObject.Find("coin" + i))
                {
                    tweenP = TweenPosition.Begin(GameObject.Find("coin" + i), movingTime, showMoneyPos[step].localPosition);
                    tweenP.ignoreTimeScale = false;
                }
            }
            yield return new WaitForSeconds(movingTime);
        }
        // After the loop step equals maxCoin-1, so the pig alone makes the final move to the last
        // stop.
        vt3 = showMoneyPos[step].localPosition;
        vt3.z = -2f;
        tweenP = TweenPosition.Begin(SpritePig, movingTime, vt3);
        tweenP.ignoreTimeScale = false;
        yield return new WaitForSeconds(movingTime);
        yield return new WaitForSeconds(1.0f);
        // isPlaying is cleared after NewWave or EndGame starts; NewWaveAfterShowingScore sets it
        // back for the next wave.
        if(isWin)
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
        }else
        {
            SetInstantFailMessage("Choose the right number.");
            StartCoroutine(Failed());
        }
    }

    /// <summary>
    /// Rocks the pig -15, 0, +15, 0 degrees twice in eight linear tweens, each lasting an eighth of
    /// time, so the whole shake takes time seconds.
    /// </summary>
    protected virtual IEnumerator shakeOnce(float time)
    {
        float shakeTime = time * 0.125f;
        float shiftShake = 15f;
        Quaternion rotation = Quaternion.identity;
        rotation.eulerAngles = new Vector3(0f, 0f, shiftShake * -1f);
        TweenRotation tween = TweenRotation.Begin(SpritePig, shakeTime, rotation);
        tween.method = UITweener.Method.Linear;
        tween.ignoreTimeScale = false;
        yield return new WaitForSeconds(shakeTime);
        rotation.eulerAngles = new Vector3(0f, 0f, 0f);
        tween = TweenRotation.Begin(SpritePig, shakeTime, rotation);
        tween.method = UITweener.Method.Linear;
        yield return new WaitForSeconds(shakeTime);
        rotation.eulerAngles = new Vector3(0f, 0f, shiftShake);
        tween = TweenRotation.Begin(SpritePig, shakeTime, rotation);
        tween.method = UITweener.Method.Linear;
        yield return new WaitForSeconds(shakeTime);
        rotation.eulerAngles = new Vector3(0f, 0f, 0f);
        tween = TweenRotation.Begin(SpritePig, shakeTime, rotation);
        tween.method = UITweener.Method.Linear;
        yield return new WaitForSeconds(shakeTime);
        rotation.eulerAngles = new Vector3(0f, 0f, shiftShake * -1f);
        tween = TweenRotation.Begin(SpritePig, shakeTime, rotation);
        tween.method = UITweener.Method.Linear;
        yield return new WaitForSeconds(shakeTime);
        rotation.eulerAngles = new Vector3(0f, 0f, 0f);
        tween = TweenRotation.Begin(SpritePig, shakeTime, rotation);
        tween.method = UITweener.Method.Linear;
        yield return new WaitForSeconds(shakeTime);
        rotation.eulerAngles = new Vector3(0f, 0f, shiftShake);
        tween = TweenRotation.Begin(SpritePig, shakeTime, rotation);
        tween.method = UITweener.Method.Linear;
        yield return new WaitForSeconds(shakeTime);
        rotation.eulerAngles = new Vector3(0f, 0f, 0f);
        tween = TweenRotation.Begin(SpritePig, shakeTime, rotation);
        tween.method = UITweener.Method.Linear;
        yield return new WaitForSeconds(shakeTime);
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
    /// Presses outside the answer window, while coins are still dropping or after an answer, are
    /// ignored.
    /// </summary>
    void BtnClicked(int num)
    {
        if (isCountingTime)
        {
            checkAnswers(num);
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

    /// <summary>
    /// A replay during play also freezes running tweens so none keep moving objects into the reset
    /// scene.
    /// </summary>
    public override void BtnReplayClicked()
    {
        base.BtnReplayClicked();
        if (isPlaying)
        {
            stopAllTween();
            RestartGame();
        }
    }

    public override void RestartGame()
    {
        // Stopping coroutines first keeps a running drawCoin chain or showMoney from spawning
        // coins or changing the wave after the reset.
        StopAllCoroutines();
        base.RestartGame();
        isPlaying = false;
        isCountingTime = false;
        destroyClone();
        totalTimeSpent = 0;
        waveTimeSpent = 0;
        wave = 0;
        UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent);
        setBtnLabelAppear(false);
        currentCoin = 0;
        // Returns the pig to its start spot after showMoney moved it along the stops.
        SpritePig.transform.localPosition = pigPos.localPosition;
    }

    /// <summary>
    /// Answer time under 1 s scores 1, under 3 s scores 2, and anything slower 0.
    /// </summary>
    protected override int CalculateWaveScore()
    {
        int score = 0;
        if (waveTimeSpent < 1f)
        {
            score = 1;
        }
        else if (waveTimeSpent < 3f)
        {
            score = 2;
        }

        return score;
    }

    /// <summary>
    /// Removes the previous wave's coins, advances wave and restarts the coin drop; wave must
    /// already be below maxWaveCount-1, which showMoney checks before starting a new wave.
    /// </summary>
    protected override void NewWaveAfterShowingScore()
    {
        isPlaying = true;

        destroyClone();

        wave++;
        isCountingTime = false;
        waveTimeSpent = 0f;
        UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent);

        SpritePig.transform.localPosition = pigPos.localPosition;
        setBtnLabelAppear(true);
        setBtnLabel();
        currentCoin = 0;
        StartCoroutine(drawCoin());
    }
    protected override void SetScore()
    {
        // Cuts the time to hundredths and scales by 100, e.g. 12.347 s becomes 12.34 and then
        // 1234.
        gameUtil.gameScore = (totalTimeSpent - (float)(totalTimeSpent % 0.01)) * 100;
    }

    /// <summary>
    /// Records the score so far and shows the result dialog half a second after a wrong answer.
    /// </summary>
    private IEnumerator Failed()
    {
        isPlaying = false;
        SetScore();
        yield return new WaitForSeconds(.5f);

        dialogOut.gameObject.SetActive(true);
    }

    /// <summary>
    /// Deletes every object tagged clone.
    /// </summary>
    void destroyClone()
    {
        GameObject[] tmpArray = GameObject.FindGameObjectsWithTag("clone");
        foreach (Object i in tmpArray)
        {
            Destroy(i);
        }
    }
    /// <summary>
    /// Disables position, rotation and transform tweens on every object tagged tween, leaving
    /// objects where they are.
    /// </summary>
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
}
