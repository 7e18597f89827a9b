/*
 * Runs a timed spot-the-difference game of five waves, each showing one pair from a shuffled
 * picture order with marks copied under both picture groups. RestartGame shuffles the order and
 * builds the first pair; StartGame reveals it and starts the clock. Update advances the timer and
 * raycasts each new first touch: a mark not yet clicked adds to the count and clicks every mark
 * with its id in both pictures, while the background shows a brief cross. Once all of a wave's
 * marks are found, its time joins the total and the next wave or the end follows. Times and the
 * found count are held multiplied by randomInt and divided by it when read.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class GameFindDifferences : GameBase {
    private iPhoneToMouse iPhoneInput;
    public Camera mainCamera;
    private Ray ray;
    private RaycastHit raycastHit;
    private int wave;
    private bool isCountingTime;
    private float totalTimeSpent;
    private float waveTimeSpent;
    private bool hasFailed;

    public UILabel lblTimer3;
    public UILabel lblTimer4;
    public GameObject ImgCross;
    public AudioClip audioFail;
    public AudioClip audioClick;

    //Pic Stuffs
    public GameObject GrpPicA;
    public GameObject GrpPicB;
    public UITexture UITexturePicA;
    public UITexture UITexturePicB;
    public GameObject[] prefabMark;

    public Texture[] picA;
    public Texture[] picB;

    /// <summary>
    /// Order of picture indices for the waves; wave indexes it and its value indexes picA, picB and
    /// prefabMark alike, so each needs at least maxWaveCount entries.
    /// </summary>
    private int[] wavePic;
    private int clickId;
    private int currentAns;
    /// <summary>
    /// Random factor from 1 to 9998, fixed per game, that scales the stored times and found count.
    /// </summary>
    private int randomInt;

    private int maxWaveCount = 5;
    private int maxAns = 5;

    protected override void Start() {
        iPhoneInput = new iPhoneToMouse();
        base.Start();

        //wave pic
        wavePic = new int[picA.Length];
        for (int p = 0; p < picA.Length; p++) {
            wavePic[p] = p;
        }
        RestartGame();
    }

    protected override void StartGame() {
        isCountingTime = true;
        isPlaying = true;
        UITexturePicA.enabled = true;
        UITexturePicB.enabled = true;
    }

    private void Update() {

        if (isCountingTime)
        {
            // Stored time grows by randomInt per second; with randomInt 7, two seconds give 14 and
            // the label shows 2.
            waveTimeSpent += Time.deltaTime * randomInt;
            UpdateTimer3(lblTimer3, lblTimer4, waveTimeSpent / randomInt);

            // Caps the wave time just under 100 seconds in display units.
            if (waveTimeSpent >= 99.9999f * randomInt) {
                waveTimeSpent = 99.9999f * randomInt;
                UpdateTimer3(lblTimer3, lblTimer4, waveTimeSpent / randomInt);
            }

            if (iPhoneInput.touchCount > 0) {
                if (iPhoneInput.GetTouch(0).phase == iPhoneTouchPhase.Began) {
                    // Construct a ray from the current touch coordinates
                    ray = mainCamera.ScreenPointToRay(iPhoneInput.GetTouch(0).position);
                    if (Physics.Raycast(ray, out raycastHit, 15)) {
                        GameObject obj = raycastHit.transform.gameObject;
                        // hasFailed stays true while a cross is showing, so taps in those 0.6
                        // seconds are ignored.
                        if (!hasFailed) {
                            if (obj.name == "Mark") {
                                FD_Mark mark = obj.GetComponent<FD_Mark>();
                                // Marks whose isClick is already set add nothing.
                                if (!mark.isClick) {
                                    clickId = mark.id;
                                    currentAns += 1 * randomInt;
                                    showCircle();
                                }
                            } else if (obj.name == "PicBG") {
                                StartCoroutine(showWrong(iPhoneInput.GetTouch(0).position));
                            }
                        }
                    }
                }
            }
        }
    }

    void showCircle() {

        AudioUtil.GetInstance().PlaySoundEffect(audioClick);
        FD_Mark[] arrayA = GrpPicA.GetComponentsInChildren<FD_Mark>();
        foreach(FD_Mark child in arrayA) {
            if (child.id == clickId) {
                child.click();
            }
        }
        FD_Mark[] arrayB = GrpPicB.GetComponentsInChildren<FD_Mark>();
        foreach(FD_Mark child in arrayB) {
            if (child.id == clickId) {
                child.click();
            }
        }

        // The wave ends once maxAns marks are counted: with maxAns 3 and randomInt 50, currentAns
        // reaches 150 on the third.
        if(currentAns == maxAns*randomInt) {
            isCountingTime = false;
            totalTimeSpent += waveTimeSpent;

            // wave counts from 0, so waves 0 to 3 lead to another wave and wave 4 ends the game.
            if (wave < maxWaveCount - 1) {
                StartCoroutine(NewWave(false, false));
                isPlaying = false;
            } else {
                EndGame(false);
                isPlaying = false;
            }
        }
    }

    void replacePic() {
        UITexturePicA.mainTexture = picA[wavePic[wave]];
        UITexturePicB.mainTexture = picB[wavePic[wave]];

        // Each group gets its own copy of the wave's mark prefab, with local scale and position
        // set to the prefab's after reparenting.
        GameObject markCopy = Instantiate(prefabMark[wavePic[wave]]) as GameObject;
        markCopy.transform.parent = GrpPicA.transform;
        markCopy.transform.localScale = prefabMark[wavePic[wave]].transform.localScale;
        markCopy.transform.localPosition = prefabMark[wavePic[wave]].transform.localPosition;
        markCopy = Instantiate(prefabMark[wavePic[wave]]) as GameObject;
        markCopy.transform.parent = GrpPicB.transform;
        markCopy.transform.localScale = prefabMark[wavePic[wave]].transform.localScale;
        markCopy.transform.localPosition = prefabMark[wavePic[wave]].transform.localPosition;

        // maxAns is read from the copy under GrpPicB; both copies come from the same prefab.
        FD_TotalMark mark = markCopy.GetComponent<FD_TotalMark>();
        maxAns = mark.totalMark;
    }

    IEnumerator showWrong(Vector3 tapPosition) {
        AudioUtil.GetInstance().PlaySoundEffect(audioFail);
        hasFailed = true;

        ImgCross.SetActive(true);
        // The tap point goes from screen to world space, then into this object's local space,
        // keeping the cross's own z.
        Vector3 clickPosition = mainCamera.ScreenToWorldPoint(tapPosition);
        clickPosition = transform.InverseTransformPoint(clickPosition);
        clickPosition = new Vector3(clickPosition.x, clickPosition.y, ImgCross.transform.localPosition.z);
        ImgCross.transform.localPosition = clickPosition;
        Vector3 oriScale = ImgCross.gameObject.transform.localScale;
        // The cross starts at 80% size, grows to 120% in 0.1 s, then returns to its original size
        // in a second 0.1 s tween delayed by 0.1 s; z scale is set to 1 throughout.
        ImgCross.gameObject.transform.localScale = new Vector3(oriScale.x * 0.8f, oriScale.y * 0.8f, 1);

        TweenParms parms = new TweenParms().Prop("localScale", new Vector3(oriScale.x * 1.2f, oriScale.y * 1.2f, 1)).Ease(EaseType.EaseInOutBack);
        HOTween.To(ImgCross.gameObject.transform, 0.1f, parms);

        parms = new TweenParms().Prop("localScale", new Vector3(oriScale.x, oriScale.y, 1)).Ease(EaseType.EaseInOutBack).Delay(0.1f);
        HOTween.To(ImgCross.gameObject.transform, 0.1f, parms);

        yield return new WaitForSeconds(0.6f);
        ImgCross.SetActive(false);
        hasFailed = false;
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

    void BtnClicked(int num) {
        if (isCountingTime) {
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
        // Replay is forwarded only during play or while the end dialog is shown.
        if (isPlaying || dialogOut.gameObject.activeSelf) {
            base.BtnReplayClicked();
        }
    }

    public override void RestartGame() {
        // Stopping coroutines first keeps a pending cross or wave transition from acting on the
        // reset state.
        base.StopAllCoroutines();

        base.RestartGame();

        destroyClone();
        randomInt = Random.Range(1, 9999 );

        isPlaying = false;
        isCountingTime = false;

        totalTimeSpent = 0;
        waveTimeSpent = 0;
        wave = 0;
        UpdateTimer3(lblTimer3, lblTimer4, waveTimeSpent / randomInt);

        ShuffleArray(wavePic);
        replacePic();
        currentAns = 0 * randomInt;

        // Pictures stay hidden until StartGame enables them.
        UITexturePicA.enabled = false;
        UITexturePicB.enabled = false;
    }

    protected override int CalculateWaveScore() {
        int toReturn = 0;

        // Wave score by display seconds: under 5 gives 1, under 8 gives 2, else 0; with randomInt
        // 10 and 6 seconds, 60 < 80 gives 2.
        if (waveTimeSpent < 5f * randomInt) {
            toReturn = 1;
        } else if (waveTimeSpent < 8f * randomInt) {
            toReturn = 2;
        }
        return toReturn;
    }

    protected override void NewWaveAfterShowingScore() {
        isPlaying = true;
        wave++;
        isCountingTime = true;
        waveTimeSpent = 0;
        UpdateTimer3(lblTimer3, lblTimer4, waveTimeSpent / randomInt);

        hasFailed = false;

        currentAns = 0 * randomInt;

        // Objects tagged clone are removed before replacePic builds the next wave's marks.
        destroyClone();
        replacePic();
    }

    protected override void SetScore() {
        // Truncates the total to one decimal place: 12.37 minus 12.37 mod 0.1 gives about 12.3.
        gameUtil.gameScore = (totalTimeSpent / randomInt) - ((totalTimeSpent / randomInt) % 0.1f);
        gameUtil.checkScoreHackForTimer1(gameUtil.gameScore,totalTimeSpent, randomInt, 1);
    }

    IEnumerator Failed() {
        FailGame();
        isPlaying = false;
        SetScore();
        yield return new WaitForSeconds(0.5f);
        dialogOut.gameObject.SetActive(true);
        StopAllCoroutines();
    }

    void resetAllTween() {
        // Each object tagged tween has whichever of the three tween types it carries reset;
        // missing components are skipped.
        GameObject[] tmpList = GameObject.FindGameObjectsWithTag("tween");
        foreach (GameObject go in tmpList) {
            TweenPosition tmpTweenPosition = go.GetComponent<TweenPosition>();
            if (tmpTweenPosition) {
                tmpTweenPosition.Reset();
            }
            TweenRotation tmpTweenRotation = go.GetComponent<TweenRotation>();
            if (tmpTweenRotation) {
                tmpTweenRotation.Reset();
            }
            TweenTransform tmpTweenTransform = go.GetComponent<TweenTransform>();
            if (tmpTweenTransform) {
                tmpTweenTransform.Reset();
            }
        }
    }

    void stopAllTween() {

        GameObject[] tmpList = GameObject.FindGameObjectsWithTag("tween");
        foreach (GameObject go in tmpList) {
            TweenPosition tmpTweenPosition = go.GetComponent<TweenPosition>();
            if (tmpTweenPosition) {
                tmpTweenPosition.enabled = false;
            }
            TweenRotation tmpTweenRotation = go.GetComponent<TweenRotation>();
            if (tmpTweenRotation) {
                tmpTweenRotation.enabled = false;
            }
            TweenTransform tmpTweenTransform = go.GetComponent<TweenTransform>();
            if (tmpTweenTransform) {
                tmpTweenTransform.enabled = false;
            }
        }
    }

    void destroyClone() {
        GameObject[] tmpList = GameObject.FindGameObjectsWithTag("clone");
        foreach (GameObject go in tmpList) {
            Destroy(go);
        }
    }

    void ShuffleArray(int[] array) {
        // Random.Range with ints excludes its upper bound, so r runs from i to the last index and
        // an element may stay in place; each position is filled once from the unfixed tail.
        for (int i = 0; i < array.Length; i++) {
            int tmp = array[i];
            int r = Random.Range(i, array.Length);
            array[i] = array[r];
            array[r] = tmp;
        }
    }
}
