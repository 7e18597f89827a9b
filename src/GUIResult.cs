/*
 * Runs the results screen after a round: a dial counts the score up and rolls through the grade
 * words until it stops on the player's grade, then branches into pass or fail animations. Each
 * frame, Update sets the scroll speed, applies the shared rotateZ angle to the dial and the words,
 * and scales the score label by how far the dial has turned. When rotateZ reaches the grade's
 * target angle, showResult runs once. On a pass, GoNext leads to the leaderboard, the next arcade
 * stage or the arcade finish dialog; on a fail, a fail panel slides in with retry, skip and menu
 * buttons. Arcade mode judges by isPassStage and lives (arcadeRetryChance / randomInt) instead of
 * grade and records, and 200-coin spends unlock the next room or buy lives.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class GUIResult : MonoBehaviour {
    public GameObject guiLoading;
    public GUIResultLeaderboard guiResultLeaderboard;

    public GameObject imgLights;
    public UISprite imgScore;
    public GameObject imgNewRecord;
    public GameObject imgStar1;
    public GameObject imgStar2;

    public GameObject objFail;
    public GameObject objFailBoy;
    public GameObject objFailShadow;
    public GameObject imgFailBG;
    public UILabel lblScore1;
    public UILabel lblScore2;
    public UILabel lblPassScore;
    public UILabel lblPlayerScore;
    public TweenPosition scoreBarTween;
    public GameObject BtnRetry;
    public GameObject BtnSkip;
    public GameObject dialogCheat;
    public GameObject[] prefabBird;
    public GameObject ImgAlphaRed;
    public GameObject ImgAlphaPurple;
    public AudioClip[] audioScores;
    public AudioClip audioScoreNormal;
    public AudioClip audioDrum1;
    public AudioClip audioDrum2;
    public AudioClip audioCageDrop;
    public AudioClip audioFailShout;
    /// <summary>
    /// Gates the spin of the lights and stars in Update; showResult sets it true on a pass after
    /// its 1.4 s wait, and Failed and OnDisable clear it.
    /// </summary>
    private bool rotateBG;
    /// <summary>
    /// Degrees per second, so 80 turns the lights once every 4.5 s.
    /// </summary>
    private float rotateBGVelocity = 80f;
    private Quaternion rotation = Quaternion.identity;
    /// <summary>
    /// Indexed by word: once rotateZ passes scoreAngles[i], word i is hidden. Each value is 5
    /// degrees past that word's target angle (30i + 5 against 30i), so the word the dial stops on
    /// is never hidden by this test.
    /// </summary>
    private float[] scoreAngles;
    /// <summary>
    /// Indexed by (int)grade: the dial stops at 30 times the grade index, e.g. index 3 stops at 90
    /// degrees. With seven entries, grade values must fall in 0..6.
    /// </summary>
    private float[] targetAngle;
    /// <summary>
    /// Index of the last word the dial rolled past; it starts at 0 and picks the base speed in
    /// setSpeed, so the dial slows as it passes more words.
    /// </summary>
    private int currentScore;

    private GameUtil gameUtil;
    private AudioUtil audioUtil;
    private GameDataUtil gameDataUtil;
    private GameData data;
    private ShopUtil shopUtil;

    private AudioSource tmpAudioSources;

    void Awake() {
        AudioUtil.GetInstance().PlaySoundEffect(audioDrum1);

        // FindObjectOfType returns one active AudioSource from the scene; showResult stops that
        // source when the dial comes to rest.
        tmpAudioSources = FindObjectOfType(typeof(AudioSource)) as AudioSource;
    }

    // Use this for initialization
    void Start() {
        gameUtil = GameUtil.GetInstance();
        audioUtil = AudioUtil.GetInstance();
        gameDataUtil = GameDataUtil.GetInstance();
        // The level's data is picked by casting gameLevel to int, so gameDataList needs an entry
        // at that index; it supplies scoreUnit, scoreForGrade and biggerScoreIsHigher for the
        // labels.
        data = gameDataUtil.gameDataList[(int)gameUtil.gameLevel];
        shopUtil = ShopUtil.GetInstance();

        scoreAngles = new float[7] { 5f, 35f, 65f, 95f, 125f, 155f, 185f };
        targetAngle = new float[7] { 0f, 30f, 60f, 90f, 120f, 150f, 180f };

        lblScore1.text = "0";
        lblScore2.text = "pts";
        // scaleSize must be as long as word because playResult writes one entry per word each
        // frame; words start fully transparent and playResult fades them in.
        scaleSize = new float[word.Length];
        // Puts the dial back at its start angle and re-arms the one-shot showResult trigger in
        // Update.
        rotateZ = -90f;
        this.isShowedResult = false;
        for (int i = 0; i < word.Length; i++) {
            UISprite spr = word[i].GetComponent<UISprite>();
            spr.alpha = 0f;
        }

        // Runs once, because gameScore is final by the time this screen starts.
        updateBarPos();


        // Players logged in to either social network get their score uploaded; others only fetch
        // the global top scores.
        if (gameUtil.HasLoggedInFacebook() || gameUtil.HasLoggedInSinaWeibo()) {
            StartCoroutine(APIUtil.GetInstance().SaveMyScore(null));
        } else {
            StartCoroutine(APIUtil.GetInstance().GetGlobalTopScore());
        }

        gameUtil.TrackEvent("Result", new Dictionary<string, object>() {
                { "game", gameUtil.gameLevel.ToString() },
                { "grade", gameUtil.grade.ToString() },
                { "score", gameUtil.gameScore }
            });

        // Decided once here: whether the skip button shows and whether retry moves to the centre.
        setSkipButton();

        if (gameUtil.grade == Grade.S) {
            gameUtil.AddGotSTimes();
        }

        // Clears the retry count each time a result is shown.
        gameUtil.totalCurrentRetryTimes = 0;
    }

    void OnDisable() {
        // Keeps the lights from spinning if this screen is enabled again before a pass sets the
        // flag.
        rotateBG = false;
    }

    // Update is called once per frame
    float scrollSpeed;
    /// <summary>
    /// Overall multiplier on the dial speed; see the worked numbers in Update.
    /// </summary>
    float scrollTotalSpeed = 2f;
    float scoreTime;
    void Update() {
        if (rotateBG) {
            imgLights.transform.Rotate(Vector3.back * Time.deltaTime * rotateBGVelocity, Space.Self);
            imgStar1.transform.Rotate(Vector3.back * Time.deltaTime * rotateBGVelocity, Space.Self);
            imgStar2.transform.Rotate(Vector3.back * Time.deltaTime * rotateBGVelocity, Space.Self);
        }

        // Order matters: the speed comes from the word last passed, playResult draws the current
        // angle and may update currentScore for the next frame, and setScore reads the same
        // rotateZ so the count-up matches the dial.
        setSpeed();
        playResult();
        setScore();

        // The dial advances deltaTime * 10 * scrollSpeed * 2 degrees per frame. With grade index 6
        // it starts at scrollSpeed 10 (200 deg/s) and has slowed to 3 (60 deg/s) after passing
        // word 5. It can overshoot the target by one frame's step.
        if (rotateZ < targetAngle[(int)gameUtil.grade]) {
            rotateZ += Time.deltaTime * 10 * scrollSpeed * scrollTotalSpeed;
            scoreTime += Time.deltaTime;
        } else {
            // isShowedResult makes this branch start showResult only once; after that setScore
            // shows the exact score.
            if (!isShowedResult) {
                isShowedResult = true;
                StartCoroutine(showResult());
            }
        }

        // Escape and Backspace do nothing until canBackMenu is set, which only the two fail
        // screens do.
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Backspace)) {
            if (canBackMenu) {
                BtnMenuClicked();
            }
        }
    }

    void showFinalResult() {
        // Jumps the dial straight to its resting angle, so the next Update takes the stop branch
        // and runs showResult.
        rotateZ = targetAngle[(int)gameUtil.grade];
    }

    public GameObject ResultGrp;
    public GameObject[] word;
    /// <summary>
    /// The shared dial angle read by playResult, setScore and Update; it runs from -90 up to
    /// targetAngle[grade].
    /// </summary>
    public float rotateZ = -90f;
    float[] scaleSize;
    Vector3 wordScale;
    TweenRotation tweenR;
    void playResult() {
        // A zero-duration TweenRotation applies the rotation at once, so ResultGrp follows rotateZ
        // every frame.
        rotation.eulerAngles = new Vector3(0f, 0f, rotateZ);
        tweenR = TweenRotation.Begin(ResultGrp, 0, rotation);
        tweenR.method = UITweener.Method.Linear;

        // The words turn by the negative angle, so they stay upright while their parent group
        // rotates.
        rotation.eulerAngles = new Vector3(0f, 0f, rotateZ * -1);
        for (int i = 0; i < word.Length; i++) {
            word[i].transform.localRotation = rotation;
            // Scale grows linearly with the angle and reaches 1 when rotateZ equals 30i. At the
            // start angle of -90, word 0 has scale 180/270 = 0.667 (360 x 395 px) and word 6 has
            // scale 0.
            scaleSize[i] = (rotateZ + 270 - i * 30) / 270;
            wordScale = new Vector3(540 * scaleSize[i], 592 * scaleSize[i], 1);
            TweenScale.Begin(word[i], 0, wordScale);

            UISprite spr = word[i].GetComponent<UISprite>();
            // Below 90% size a word shows at half its scale as alpha, e.g. scale 0.667 gives alpha
            // 0.333; from 0.9 up it is fully opaque.
            if (scaleSize[i] < 0.9f) {
                spr.alpha = scaleSize[i] * 0.5f;
            } else {
                spr.alpha = 1f;
            }

            // Passing a word's score angle hides it and records its index for setSpeed. The
            // activeSelf check keeps currentScore from being set again on later frames.
            if (rotateZ > scoreAngles[i]) {
                if (word[i].activeSelf) {
                    currentScore = i;
                    word[i].SetActive(false);
                }
            }
        }
    }

    bool isShowedResult;
    /// <summary>
    /// Runs once when the dial stops: it stops the found audio source, shows only the achieved
    /// grade's word, then plays either the pass sequence, which hands off to GoNext, or Failed.
    /// </summary>
    IEnumerator showResult() {
        tmpAudioSources.Stop();
        audioUtil.PlaySoundEffect(audioDrum2);

        UISprite gradeSprite = word[(int)gameUtil.grade].GetComponent<UISprite>();
        // Forces full opacity, since the fade in playResult may have left the word below 1.
        gradeSprite.alpha = 1f;

        for (int i = 0; i < word.Length; i++) {
            if (i != (int)gameUtil.grade) {
                word[i].SetActive(false);
            }
        }

        if (!gameUtil.isArcadeMode) {
            // A new record slides the badge in to x = -80 at once; the pass branch below slides it
            // out to -727 after 1.4 s.
            if (gameUtil.isNewRecord) {
                TweenParms tPNewRecord = new TweenParms()
                    .Prop("localPosition", new Vector3(-80, imgNewRecord.transform.localPosition.y, imgNewRecord.transform.localPosition.z))
                    .Ease(EaseType.EaseOutCubic);

                HOTween.To(imgNewRecord.transform, 0.5f, tPNewRecord);
            }
        }


        if (!gameUtil.isArcadeMode) {
            // Outside arcade mode, grade index 0 is the fail case and any higher grade is a pass.
            if (gameUtil.grade > 0) {
                yield return new WaitForSeconds(1.4f);
                rotateBG = true;
                if (gameUtil.isNewRecord) {
                    ImgAlphaRed.SetActive(true);
                }
                // Grade S swaps the red overlay for the purple one and shows the stars, which
                // Update spins with the lights.
                if (gameUtil.grade == Grade.S) {
                    imgStar1.SetActive(true);
                    imgStar2.SetActive(true);
                    ImgAlphaRed.SetActive(false);
                    ImgAlphaPurple.SetActive(true);
                }

                audioUtil.PlaySoundEffect(audioScoreNormal);

                TweenParms tPNewRecord2 = new TweenParms()
                    .Prop("localPosition", new Vector3(-727, imgNewRecord.transform.localPosition.y, imgNewRecord.transform.localPosition.z))
                    .Ease(EaseType.Linear);

                HOTween.To(imgNewRecord.transform, 0.25f, tPNewRecord2);

                // GoNext runs alongside the rest of this coroutine and moves on to the next page
                // 3.1 s after it starts.
                StartCoroutine(GoNext());


                // Birds start 0.52 s after the pass sound, only for a new record or an S; in
                // arcade mode every passed stage gets them.
                yield return new WaitForSeconds(0.52f);
                if (gameUtil.isNewRecord || gameUtil.grade == Grade.S) {
                    StartCoroutine(BuildBirdEffect());
                }
            } else {
                Failed();
            }
        } else {
            // Arcade mode judges pass or fail by isPassStage, not by grade.
            if (gameUtil.isPassStage) {
                yield return new WaitForSeconds(1.4f);
                rotateBG = true;
                if (gameUtil.grade == Grade.S) {
                    imgStar1.SetActive(true);
                    imgStar2.SetActive(true);
                    ImgAlphaRed.SetActive(false);
                    ImgAlphaPurple.SetActive(true);
                }

                audioUtil.PlaySoundEffect(audioScoreNormal);

                TweenParms tPNewRecord = new TweenParms()
                    .Prop("localPosition", new Vector3(-727, imgNewRecord.transform.localPosition.y, imgNewRecord.transform.localPosition.z))
                    .Ease(EaseType.Linear);

                HOTween.To(imgNewRecord.transform, 0.25f, tPNewRecord);
                StartCoroutine(GoNext());

                yield return new WaitForSeconds(0.52f);
                StartCoroutine(BuildBirdEffect());
            } else {
                Failed();
            }
        }
    }

    /// <summary>
    /// scrollSpeed = base + (grade index - 6). The base falls from 10 to 2 as more words are
    /// passed. For grade index 1, only word 0 can be passed, giving 10 - 5 = 5; for index 6, after
    /// word 5 it is 3 + 0 = 3.
    /// </summary>
    void setSpeed() {
        switch (currentScore) {
            case 0:
                scrollSpeed = (10 + ((int)gameUtil.grade - 6));
                break;

            case 1:
                scrollSpeed = (8 + ((int)gameUtil.grade - 6));
                break;

            case 2:
                scrollSpeed = (6 + ((int)gameUtil.grade - 6));
                break;

            case 3:
                scrollSpeed = (5 + ((int)gameUtil.grade - 6));
                break;

            case 4:
                scrollSpeed = (4 + ((int)gameUtil.grade - 6));
                break;

            case 5:
                scrollSpeed = (3 + ((int)gameUtil.grade - 6));
                break;

            case 6:
                scrollSpeed = (2 + ((int)gameUtil.grade - 6));
                break;
            default:
                scrollSpeed = (10 + ((int)gameUtil.grade - 6));
                break;
        }
    }

    /// <summary>
    /// Shows gameScore times the dial's progress (rotateZ + 90) / (target + 90), clamped to 0..1.
    /// With target 90 and rotateZ 0, a score of 1000 shows 500. gameScorePoint picks 0, 1 or 2
    /// decimals, and any other value falls back to 0 decimals. Once the result is shown, the exact
    /// score replaces the scaled one.
    /// </summary>
    void setScore() {
        switch (gameUtil.gameScorePoint) {
            case 0:
                lblScore1.text = string.Format("{0:F0}", gameUtil.gameScore * Mathf.Clamp01((rotateZ + 90) / (targetAngle[(int)gameUtil.grade] + 90)));
                if (isShowedResult) {
                    lblScore1.text = string.Format("{0:F0}", gameUtil.gameScore);
                }
                break;
            case 1:
                lblScore1.text = string.Format("{0:F1}", gameUtil.gameScore * Mathf.Clamp01((rotateZ + 90) / (targetAngle[(int)gameUtil.grade] + 90)));
                if (isShowedResult) {
                    lblScore1.text = string.Format("{0:F1}", gameUtil.gameScore);
                }
                break;
            case 2:
                lblScore1.text = string.Format("{0:F2}", gameUtil.gameScore * Mathf.Clamp01((rotateZ + 90) / (targetAngle[(int)gameUtil.grade] + 90)));
                if (isShowedResult) {
                    lblScore1.text = string.Format("{0:F2}", gameUtil.gameScore);
                }
                break;
            default:
                lblScore1.text = string.Format("{0:F0}", gameUtil.gameScore * Mathf.Clamp01((rotateZ + 90) / (targetAngle[(int)gameUtil.grade] + 90)));
                if (isShowedResult) {
                    lblScore1.text = string.Format("{0:F0}", gameUtil.gameScore);
                }
                break;
        }

        lblScore2.text = gameUtil.gameScoreUnit;

        if (!gameUtil.isArcadeMode) {
            // Outside arcade mode, the fail panel's player-score line mirrors the counting label
            // and adds the level's unit.
            lblPlayerScore.text = Localization.instance.Get("GUIResult_fail_LblPlayerScoreTitle") + ' ' + lblScore1.text + data.scoreUnit;
        } else { }
    }

    /// <summary>
    /// Waits 2.3 s, sends the score panel up to y = 1000 over 2 s and hides the badge and stars,
    /// then after 0.8 s more leaves for the next page.
    /// </summary>
    IEnumerator GoNext() {
        yield return new WaitForSeconds(2.3f);

        TweenParms tPResult = new TweenParms()
            .Prop("localPosition", new Vector3(imgScore.transform.localPosition.x, 1000, imgScore.transform.localPosition.z))
            .Ease(EaseType.EaseOutCubic);

        HOTween.To(imgScore.transform, 2f, tPResult);

        if (imgNewRecord.activeInHierarchy) { imgNewRecord.SetActive(false); }

        if (imgStar1.activeInHierarchy) {
            imgStar1.SetActive(false);
            imgStar2.SetActive(false);
        }

        yield return new WaitForSeconds(0.8f);
        if (!gameUtil.isArcadeMode) {
            gameUtil.GoToPage(gameObject, guiResultLeaderboard.gameObject);
        } else {
            // In arcade mode, stages remain while currentArcadeStage is below the game list
            // length; past the end, the finish dialog takes over.
            if (gameUtil.currentArcadeStage < gameUtil.gameList.Length) {
                gameUtil.GoToSelectionPage(gameObject, guiLoading, false, true, false);
            } else {
                showFinishArcadeDialog();
            }
        }
    }

    /// <summary>
    /// Positions the score bar by the length of the score's text: up to 3 characters (e.g. "850")
    /// use x = -100, while 4 or more (e.g. "1200") use x = 0.
    /// </summary>
    void updateBarPos() {
        switch (gameUtil.gameScore.ToString().Length) {
            case 1:
                scoreBarTween.to = new Vector3(-100, 290, 0);
                break;
            case 2:
                scoreBarTween.to = new Vector3(-100, 290, 0);
                break;
            case 3:
                scoreBarTween.to = new Vector3(-100, 290, 0);
                break;
            case 4:
                scoreBarTween.to = new Vector3(0, 290, 0);
                break;
            default:
                scoreBarTween.to = new Vector3(0, 290, 0);
                break;
        }
    }

    /// <summary>
    /// Sets up the fail panel: it stops the spin, writes the pass-score line, widens the background
    /// for iPad ratios, then starts the normal or arcade fail animation.
    /// </summary>
    void Failed() {
        rotateBG = false;

        objFail.SetActive(true);

        Localization loc = Localization.instance;
        // scoreForGrade[0] is shown as the pass mark. The wording says "larger" or "smaller"
        // depending on whether higher scores are better for this level.
        if (data.biggerScoreIsHigher) {
            lblPassScore.text = loc.Get("GUIResult_fail_LblPassScoreTitle") + ' ' + loc.Get("GUIResult_fail_lblPass_large") + data.scoreForGrade[0] + data.scoreUnit;
        } else {
            lblPassScore.text = loc.Get("GUIResult_fail_LblPassScoreTitle") + ' ' + loc.Get("GUIResult_fail_lblPass_small") + data.scoreForGrade[0] + data.scoreUnit;
        }

        if (gameUtil.IsIPadScreenRatio) {
            imgFailBG.transform.localScale = new Vector3(720, imgFailBG.transform.localScale.y, imgFailBG.transform.localScale.z);
        }

        if (!gameUtil.isArcadeMode) {
            StartCoroutine(ShowFailScreen());
        } else {
            // Lives use integer division of arcadeRetryChance by randomInt. The label shows one
            // more than that count, e.g. 3 when the count is 2; ShowArcadeFailScreen later lowers
            // it to the count as a life icon spins.
            lblPlayerScore.text = Localization.instance.Get("GUIResult_fail_lblLife") + ' ' + (gameUtil.arcadeRetryChance / gameUtil.randomInt + 1 );
            lblPassScore.gameObject.SetActive(false);
            StartCoroutine(ShowArcadeFailScreen());

            // After the last arcade stage there is no stage to retry, so the retry button is
            // hidden.
            if (gameUtil.currentArcadeStage >= gameUtil.gameList.Length) {
                BtnRetry.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills the "_1" placeholder in the finish message with the average grade. Navigation to the
    /// main menu happens right after the dialog is shown, not when its button is pressed.
    /// </summary>
    void showFinishArcadeDialog() {
        Localization loc = Localization.instance;
        string btnOK = loc.Get("ok");
        string title = loc.Get("Dialog_arcade_finish_title");
        string message = loc.Get("Dialog_arcade_finish");
        message = message.Replace("_1", gameUtil.getAverageGrade());
        string[] buttonNames = { btnOK };
        NativeDialogs.Instance.ShowMessageBox(title, message, buttonNames, true, delegate (string button) {
            if (button == buttonNames[0]) {

            }
        });

        gameUtil.GoToMainMenu(gameObject, guiLoading, false);
    }

    /// <summary>
    /// Plays the normal fail sequence: the panel drops to y = 0, then the cage sound, the boy
    /// sliding in, a shout, and the looping shadow. After that the back keys work and an
    /// interstitial ad is requested.
    /// </summary>
    IEnumerator ShowFailScreen() {
        UIRoot mRoot = NGUITools.FindInParents<UIRoot>(this.gameObject);
        // boyTargetY works out to -(activeHeight / 2 - 200). An active height of 960 puts the boy
        // at y = -280, whatever the screen's pixel height.
        float ratio = (float)mRoot.activeHeight / Screen.height * 0.5f;

        float boyTargetY = ((Screen.height * ratio) - 200) * -1;
        objFailBoy.transform.localPosition = new Vector3(objFailBoy.transform.localPosition.x, boyTargetY, objFailBoy.transform.localPosition.z);

        TweenParms tPBoyIntro = new TweenParms()
            .Prop("localPosition", new Vector3(objFail.transform.localPosition.x, 0, objFail.transform.localPosition.z))
            .Ease(EaseType.EaseOutBack)
            .Delay(1.5f);

        HOTween.To(objFail.transform, 1, tPBoyIntro);
        // This wait matches the tween's 1.5 s delay, so the cage sound plays as the panel starts
        // to move.
        yield return new WaitForSeconds(1.5f);

        audioUtil.PlaySoundEffect(audioCageDrop);
        tPBoyIntro = new TweenParms()
            .Prop("localPosition", new Vector3(-92, objFailBoy.transform.localPosition.y, objFailBoy.transform.localPosition.z))
            .Ease(EaseType.EaseOutBack)
            .Delay(1f);

        // With its 1 s delay, this tween starts while the following waits are running: the shout
        // plays 0.5 s after it is queued and the shadow appears 0.5 s later.
        HOTween.To(objFailBoy.transform, 1, tPBoyIntro);

        yield return new WaitForSeconds(0.5f);
        audioUtil.PlaySoundEffect(audioFailShout);

        yield return new WaitForSeconds(0.5f);
        objFailShadow.SetActive(true);
        AnimateFailShadow();
        canBackMenu = true;

        int gameIndex = gameUtil.currentGameListIndex;
        if (gameIndex == 5 || gameIndex == 11 || gameIndex == 17) {
            Localization loc = Localization.instance;
            string[] buttonNames = { loc.Get("ok") };
            string message = loc.Get("tips_next_page");
            NativeDialogs.Instance.ShowMessageBox(loc.Get("tips"), message, buttonNames, true, delegate (string button) {

            });
        }

        // The ad request comes last, after any tips dialog has been opened.
        AdsUtil.GetInstance().ShowInterstitial();
    }

    public GameObject arcadeLifeGrp;
    public TweenPosition[] arcadeLife;
    /// <summary>
    /// The arcade fail sequence. With k = arcadeRetryChance / randomInt, it shows icons 0..k (at
    /// most three), animates the same panel and boy, then spins icon k and lowers the lives label
    /// to k.
    /// </summary>
    IEnumerator ShowArcadeFailScreen() {
        arcadeLifeGrp.SetActive(true);
        // Each test hides one icon: below 2 * randomInt hides icon 2, and below randomInt hides
        // icon 1. Icon 0 is hidden only for a negative count.
        if (gameUtil.arcadeRetryChance < 2 * gameUtil.randomInt) {
            arcadeLife[2].gameObject.SetActive(false);
        }
        if (gameUtil.arcadeRetryChance < 1 * gameUtil.randomInt) {
            arcadeLife[1].gameObject.SetActive(false);
        }
        if (gameUtil.arcadeRetryChance < 0 * gameUtil.randomInt) {
            arcadeLife[0].gameObject.SetActive(false);
        }

        UIRoot mRoot = NGUITools.FindInParents<UIRoot>(this.gameObject);
        float ratio = (float)mRoot.activeHeight / Screen.height * 0.5f;

        float boyTargetY = ((Screen.height * ratio) - 200) * -1;
        objFailBoy.transform.localPosition = new Vector3(objFailBoy.transform.localPosition.x, boyTargetY, objFailBoy.transform.localPosition.z);

        TweenParms tPBoyIntro = new TweenParms()
            .Prop("localPosition", new Vector3(objFail.transform.localPosition.x, 0, objFail.transform.localPosition.z))
            .Ease(EaseType.EaseOutBack)
            .Delay(1.5f);

        HOTween.To(objFail.transform, 1, tPBoyIntro);

        yield return new WaitForSeconds(1.5f);
        audioUtil.PlaySoundEffect(audioCageDrop);
        yield return new WaitForSeconds(0.3f);
        tPBoyIntro = new TweenParms()
            .Prop("localPosition", new Vector3(-92, objFailBoy.transform.localPosition.y, objFailBoy.transform.localPosition.z))
            .Ease(EaseType.EaseOutBack)
            .Delay(1f);

        HOTween.To(objFailBoy.transform, 1, tPBoyIntro);

        yield return new WaitForSeconds(0.5f);
        audioUtil.PlaySoundEffect(audioFailShout);

        yield return new WaitForSeconds(0.5f);
        // Enabling the icon's TweenPosition plays its motion, and the 0.3 s spin runs alongside
        // it, marking the life being lost.
        arcadeLife[gameUtil.arcadeRetryChance / gameUtil.randomInt].enabled = true;


        TweenParms tPArcade = new TweenParms()
            .Prop("localEulerAngles", new Vector3(0, 0, 360f))
            .Ease(EaseType.Linear);

        HOTween.To(arcadeLife[gameUtil.arcadeRetryChance / gameUtil.randomInt].gameObject.transform, 0.3f, tPArcade);

        lblPlayerScore.text = Localization.instance.Get("GUIResult_fail_lblLife") + ' ' + (gameUtil.arcadeRetryChance / gameUtil.randomInt);
        canBackMenu = true;
        yield return new WaitForSeconds(0.5f);
        // After the last stage the run ends here, through the finish dialog.
        if (gameUtil.currentArcadeStage >= gameUtil.gameList.Length) {
            showFinishArcadeDialog();
        }
    }

    /// <summary>
    /// Moves, scales and spins the shadow over 2 s with three parallel linear tweens. The iPad
    /// ratio shifts the end point to x = 265 instead of 235.
    /// </summary>
    void AnimateFailShadow() {
        Vector3 posTarget = new Vector3(235, 392, objFailShadow.transform.localPosition.z);
        if (gameUtil.IsIPadScreenRatio) {
            posTarget = new Vector3(265, 392, objFailShadow.transform.localPosition.z);
        }
        TweenParms tPShadowPos = new TweenParms()
            .Prop("localPosition", posTarget)
            .Ease(EaseType.Linear);

        HOTween.To(objFailShadow.transform, 2, tPShadowPos);

        TweenParms tPShadowScale = new TweenParms()
            .Prop("localScale", new Vector3(24f, 27f, objFailShadow.transform.localScale.z))
            .Ease(EaseType.Linear);

        HOTween.To(objFailShadow.transform, 2, tPShadowScale);

        TweenParms tPShadowRotate = new TweenParms()
            .Prop("localEulerAngles", new Vector3(0f, 0f, 360f))
            .Ease(EaseType.Linear);

        HOTween.To(objFailShadow.transform, 2, tPShadowRotate);

        StartCoroutine(ReAnimateShadow());
    }

    /// <summary>
    /// After 2.3 s, which covers the 2 s tweens, it resets the shadow's scale and position and
    /// starts again, looping for as long as the shadow stays active.
    /// </summary>
    IEnumerator ReAnimateShadow() {
        yield return new WaitForSeconds(2.3f);
        if (objFailShadow.activeInHierarchy) {
            objFailShadow.transform.localScale = new Vector3(96, 108, 1);
            objFailShadow.transform.localPosition = new Vector3(115, 369, objFailShadow.transform.localPosition.z);
            AnimateFailShadow();
        }
    }

    /// <summary>
    /// Adds a life, slides the life group in from x = 720 to where it was, and resets every icon:
    /// tween off, back at its from position, tilted 30 degrees and active. The label updates 1 s
    /// later from the new arcadeRetryChance.
    /// </summary>
    IEnumerator AddLivesAnimateShadow() {
        gameUtil.arcadeAddLife();

        Vector3 arcadeTarget = arcadeLifeGrp.transform.localPosition;
        arcadeLifeGrp.transform.localPosition = new Vector3(720, 0, arcadeLifeGrp.transform.localPosition.z);
        TweenParms tPAL = new TweenParms()
            .Prop("localPosition", arcadeTarget)
            .Ease(EaseType.EaseOutQuad);

        HOTween.To(arcadeLifeGrp.transform, 1f, tPAL);

        for (int i = 0; i < arcadeLife.Length; i++) {
            arcadeLife[i].enabled = false;
            arcadeLife[i].transform.localPosition = arcadeLife[i].from;
            arcadeLife[i].transform.localEulerAngles = new Vector3(0, 0, 30);
            arcadeLife[i].gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(1f);
        lblPlayerScore.text = Localization.instance.Get("GUIResult_fail_lblLife") + ' ' + (gameUtil.arcadeRetryChance / gameUtil.randomInt);
    }

    /// <summary>
    /// Spawns one copy of each bird prefab under this object every 0.2 s by restarting itself. It
    /// repeats until Unity stops this component's coroutines, such as when the object is
    /// deactivated.
    /// </summary>
    IEnumerator BuildBirdEffect() {
        for (int i = 0; i < prefabBird.Length; i++) {
            GameObject newBirdObj = Instantiate(prefabBird[i]) as GameObject;
            // Setting the parent keeps world scale, so the prefab's local scale is copied back
            // afterwards.
            newBirdObj.transform.parent = transform;
            newBirdObj.transform.localScale = prefabBird[i].transform.localScale;
        }

        yield return new WaitForSeconds(0.2f);
        StartCoroutine(BuildBirdEffect());
    }

    /// <summary>
    /// The skip button shows only outside arcade mode, when a next game exists and its room lock
    /// value is 1. In every other case skip is hidden and retry moves to x = 0.
    /// </summary>
    void setSkipButton() {
        if (!gameUtil.isArcadeMode) {
            if (gameUtil.currentGameListIndex < gameUtil.gameList.Length - 1) {
                int index = gameUtil.currentGameListIndex + 1;
                int nextRoomLock = gameUtil.GetGameUtilisRoomLock(gameUtil.gameList[index]);
                if (nextRoomLock == 1) {
                    BtnSkip.SetActive(true);
                } else {
                    BtnSkip.SetActive(false);
                    BtnRetry.transform.localPosition =
                        new Vector3(0, BtnRetry.transform.localPosition.y, BtnRetry.transform.localPosition.z);
                }
            } else {
                BtnSkip.SetActive(false);
                BtnRetry.transform.localPosition =
                    new Vector3(0, BtnRetry.transform.localPosition.y, BtnRetry.transform.localPosition.z);
            }
        } else {
            BtnSkip.SetActive(false);
            BtnRetry.transform.localPosition =
                new Vector3(0, BtnRetry.transform.localPosition.y, BtnRetry.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Spends 200 coins to set the next room's lock to 0 and returns to selection; with too few
    /// coins it opens the shop. It relies on setSkipButton having checked that a next game exists.
    /// </summary>
    void payCheatUnlockRoom() {
        if (shopUtil.Coins >= 200) {
            int index = gameUtil.gameList[gameUtil.currentGameListIndex + 1];
            gameUtil.TrackEvent("Result Unlock Room", new Dictionary<string, object>() {
                { "room", ((Level)index).ToString() },
                });
            shopUtil.UseCoins(200);
            gameUtil.SetGameUtilisRoomLock(index, 0);
            gameUtil.GoToSelectionPage(gameObject, guiLoading, false, false, false);
        } else {
            gameUtil.TrackEvent("Result Fail - Go Shop", null);
            gameUtil.GoToShopPage(gameObject, guiLoading);
        }
    }

    /// <summary>
    /// Both dialog variants lead to payCheatUnlockRoom, which checks the coins again; with too few
    /// coins the yes button leads to the shop. Buttons are matched by their label text.
    /// </summary>
    void BtnSkipClicked() {
        AudioUtil.GetInstance().PlayButtonClickedSound();
        Localization loc = Localization.instance;

        gameUtil.TrackEvent("Result Fail - Skip Button", new Dictionary<string, object>() {
                { "coins", shopUtil.Coins.ToString() }
            });

        string btnYes;
        string title;
        string message;

        if (shopUtil.Coins < 200) {
            btnYes = loc.Get("Dialog_not_enough_cheats_btn_yes");
            title = loc.Get("Dialog_not_enough_cheats_title");
            message = loc.Get("Dialog_not_enough_cheats");
        } else {
            btnYes = loc.Get("Dialog_game_skip_btn_yes");
            title = loc.Get("Dialog_game_skip_title");
            message = loc.Get("Dialog_game_skip");
        }

        string[] buttonNames = { loc.Get("no"), btnYes };
        NativeDialogs.Instance.ShowMessageBox(title, message, buttonNames, true, delegate (string button) {
            if (button == buttonNames[1]) {
                payCheatUnlockRoom();
            }
        });
    }

    void BtnRetryClicked() {
        AudioUtil.GetInstance().PlayButtonClickedSound();
        // Set before navigating, in every branch, so the next screen can see this is a retry.
        gameUtil.isRetryGame = true;
        if (!gameUtil.isArcadeMode) {
            gameUtil.GoToGameNamePage(gameObject, guiLoading, false);
        } else {
            // In arcade mode, retry needs a positive life count and a remaining stage; past the
            // last stage the press does nothing.
            if (gameUtil.arcadeRetryChance > 0 * gameUtil.randomInt) {
                if (gameUtil.currentArcadeStage < gameUtil.gameList.Length) {
                    gameUtil.GoToSelectionPage(gameObject, guiLoading, false, true, false);
                } else {
                }
            } else {
                Localization loc = Localization.instance;
                string btnYes = loc.Get("ok");
                string title = loc.Get("Dialog_arcade_no_life_title");
                string message = loc.Get("Dialog_arcade_no_life");
                // "_1" in the no-life message becomes the current stage number; choosing yes tries
                // to buy lives with coins.
                message = message.Replace("_1", gameUtil.currentArcadeStage.ToString());
                string[] buttonNames = { loc.Get("no"), btnYes };
                NativeDialogs.Instance.ShowMessageBox(title, message, buttonNames, true, delegate (string button) {
                    if (button == buttonNames[1]) {
                        payCoinsForLives();
                    }
                });
            }
        }
    }

    void BtnMenuClicked() {
        AudioUtil.GetInstance().PlayButtonClickedSound();
        // Clears the ad-page flag before leaving this screen.
        AdsUtil.GetInstance().isAdsPage = false;
        if (!gameUtil.isArcadeMode) {
            gameUtil.GoToSelectionPage(gameObject, guiLoading, false, false, false);
        } else {
            gameUtil.GoToMainMenu(gameObject, guiLoading, false);
        }
    }

    /// <summary>
    /// Set only at the end of the fail sequences, so Update's back keys never act on a pass.
    /// </summary>
    bool canBackMenu = false;
    /// <summary>
    /// Spends 200 coins for the add-lives animation; with fewer coins it offers an in-app purchase
    /// instead.
    /// </summary>
    void payCoinsForLives() {
        if (shopUtil.Coins >= 200) {
            shopUtil.UseCoins(200);
            StartCoroutine(AddLivesAnimateShadow());
        } else {
            showInstantBuyCoinsDialog();
        }
    }

    void showInstantBuyCoinsDialog() {
        Localization loc = Localization.instance;
        string btnOK = loc.Get("ok");
        string title = loc.Get("Dialog_arcade_no_coins_title");
        string message = loc.Get("Dialog_arcade_no_coins");
        string[] buttonNames = { loc.Get("no"), btnOK };
        NativeDialogs.Instance.ShowMessageBox(title, message, buttonNames, true, delegate (string button) {
            if (button == buttonNames[1]) {
                ShopUtil shopUtil = ShopUtil.GetInstance();
                // productToBuy is recorded here so PurchaseResult can name the product when it
                // receives an empty id.
                shopUtil.productToBuy = "patpatbattle.life1";
                Prime31.GoogleIAB.consumeProduct ("patpatbattle.life1");
            }
        }
        );
    }

    /// <summary>
    /// A non-empty productId counts as success, and the life product also triggers the add-lives
    /// animation. A null or empty id counts as failure, which is tracked under the stored
    /// productToBuy.
    /// </summary>
    public void PurchaseResult(string productId) {
        if (productId != null && productId != string.Empty) {
            if (productId == "patpatbattle.life1") {
                StartCoroutine(AddLivesAnimateShadow());
            }

            gameUtil.TrackEvent("Shop - Purchase Result", new Dictionary<string, object>() {
                { "product", productId },
                { "result", "success" }
                });

            Localization loc = Localization.instance;
            string[] buttonNames = { loc.Get("ok") };
            NativeDialogs.Instance.ShowMessageBox(loc.Get("shop"), loc.Get("purchase_success"), buttonNames, true, delegate (string button) {
            });
        } else {
            gameUtil.TrackEvent("Shop - Purchase Result", new Dictionary<string, object>() {
                { "product", shopUtil.productToBuy },
                { "result", "fail" }
                });

            Localization loc = Localization.instance;
            string[] buttonNames = { loc.Get("ok") };
            NativeDialogs.Instance.ShowMessageBox(loc.Get("shop"), loc.Get("purchase_fail"), buttonNames, true, delegate (string button) {
            });
        }
    }
}
