/*
 * Counts presses of the F5 key, or of any of the three buttons, during a single countdown of
 * maxTime seconds. Update advances a scaled clock and ends the game once it runs out. Each
 * accepted press runs playF5Animation, which adds one to totalScore, refreshes the three-digit
 * counter and flicks the key sprite down and back up. From 100 presses on, the key uses broken
 * sprites, and the end shows the pieces sprite. waveTimeSpent and totalScore are stored multiplied
 * by randomInt, redrawn on each restart, and divided back out wherever they are shown or scored.
 */
using UnityEngine;
using System.Collections;

public class GameF5 : GameBase {
    private int wave;
    public float maxTime = 8;

    bool isCountingTime;
    
    float waveTimeSpent;
    public UILabel lblTime1;
    public UILabel lblTime2;
    
    public UISprite spriteF5;
    int totalScore;
    
    /// <summary>
    /// Guards the end-of-time branch so that EndGame runs only once per run.
    /// </summary>
    bool isEndGame;

    //audio
    public AudioClip pressSound;

    // anti hack
    private int randomInt;

    protected override void Start() {
        base.Start();
        RestartGame();
    }

    protected override void StartGame() {
        isCountingTime = true;
        isPlaying = true;
    }

    void Update() {
        if (Input.GetKeyDown("f5")) {
            BtnClicked(0);
        }

        if (isCountingTime) {
            // Seconds times randomInt. For example, with maxTime 8 and randomInt 50 the countdown
            // ends once the value reaches 400.
            waveTimeSpent += Time.deltaTime * randomInt;

            // The round ends when the countdown from maxTime reaches zero.
            if (waveTimeSpent < maxTime * randomInt) {
                UpdateTimer3(lblTime1, lblTime2, maxTime - (waveTimeSpent / randomInt));
            } else {
                UpdateTimer3(lblTime1, lblTime2, 0);
                if (!isEndGame) {
                    isEndGame = true;
                    isCountingTime = false;
                    isPlaying = false;
                    EndGame(true);
                    if (totalScore >= 100 * randomInt) {
                        spriteF5.spriteName = "f5_broke-pieces";
                    }
                }
            }
        }
    }

    protected virtual IEnumerator playF5Animation() {
        string f5Down;
        string f5Up;
        // Uses the count from before this press. The press that reaches 100 still shows the intact
        // key, and the next press shows the broken one.
        if (totalScore < 100 * randomInt) {
            f5Down = "f5_down";
            f5Up = "f5_up";
        } else {
            f5Down = "f5_broke-down";
            f5Up = "f5_broke-up";
        }

        spriteF5.spriteName = f5Down;
        totalScore += 1 * randomInt;
        lblTimer1.text = string.Format("{0:D3}", totalScore / randomInt);
        AudioUtil.GetInstance().PlaySoundEffect(pressSound);

        yield return new WaitForSeconds(0.05f);

        // If time ran out during the 0.05 s wait, the key is not raised. At 100 or more presses it
        // shows the pieces sprite instead.
        if (!isEndGame) {
            spriteF5.spriteName = f5Up;
        } else if (totalScore >= 100 * randomInt) {
            spriteF5.spriteName = "f5_broke-pieces";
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

    /// <summary>
    /// Presses after the countdown ends, or before StartGame, are ignored.
    /// </summary>
    void BtnClicked(int num) {
        if (isCountingTime && !isEndGame) {
            StartCoroutine(playF5Animation());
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
        if (isPlaying || dialogOut.gameObject.activeSelf) {
            base.BtnReplayClicked();
        }
    }

    public override void RestartGame() {
        StopAllCoroutines();
        base.RestartGame();

        isPlaying = false;
        isCountingTime = false;

        // Redrawn before totalScore is divided below. Its range of 1 to 9998 keeps every division
        // by it valid.
        randomInt = UnityEngine.Random.Range(1, 9999);

        waveTimeSpent = 0;
        wave = 0;

        UpdateTimer3(lblTime1, lblTime2, maxTime);

        totalScore = 0 * randomInt;
        lblTimer1.text = string.Format("{0:D3}", totalScore / randomInt);

        isEndGame = false;
    }

    /// <summary>
    /// Thresholds are in scaled seconds: under 1 s gives 1, under 3 s gives 2, and anything else
    /// gives 0.
    /// </summary>
    protected override int CalculateWaveScore(){
        int addScore = 0;
        if (waveTimeSpent < 1 * randomInt) {
            addScore = 1;
        } else if (waveTimeSpent < 3 * randomInt) {
            addScore = 2;
        }
        return addScore;
    }

    protected override void NewWaveAfterShowingScore() {
        isPlaying = true;
        wave ++;
        isCountingTime = false;
        waveTimeSpent = 0 * randomInt;
        UpdateTimer3(lblTime1, lblTime2, waveTimeSpent / randomInt);
    }
    
    protected override void SetScore() {
        gameUtil.gameScore = (totalScore / randomInt);
        gameUtil.checkScoreHackForPoint((int)gameUtil.gameScore, totalScore, randomInt);
    }

    IEnumerator Failed() {
        FailGame();
        isPlaying = false;
        SetScore();
        yield return new WaitForSeconds(0.5f);
        dialogOut.gameObject.SetActive(true);
    }

    private void resetAllTween() {
        GameObject[] tweenlist = GameObject.FindGameObjectsWithTag("tween");

        foreach (GameObject tweenObj in tweenlist) {
            TweenPosition twP = tweenObj.GetComponent<TweenPosition>();
            if (twP) {
                twP.Reset();
            }
            TweenRotation twR = tweenObj.GetComponent<TweenRotation>();
            if (twR) {
                twR.Reset();
            }
            TweenTransform twT = tweenObj.GetComponent<TweenTransform>();
            if (twT) {
                twT.Reset();
            }
        }
    }

    private void stopAllTween() {
        GameObject[] tweenlist = GameObject.FindGameObjectsWithTag("tween");

        foreach (GameObject tweenObj in tweenlist) {
            TweenPosition twP = tweenObj.GetComponent<TweenPosition>();
            if (twP) {
                twP.enabled = false;
            }
            TweenRotation twR = tweenObj.GetComponent<TweenRotation>();
            if (twR) {
                twR.enabled = false;
            }
            TweenTransform twT = tweenObj.GetComponent<TweenTransform>();
            if (twT) {
                twT.enabled = false;
            }
        }
    }
}
