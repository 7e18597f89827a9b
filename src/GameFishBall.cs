using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One dropped ice block in a column.
/// </summary>
public class FB_Ice : MonoBehaviour {

    private UISprite sprite;

    /// <summary> Whether this ice exceeds the number needed in its column </summary>
    private bool isExtra;

    public bool IsExtra {
        get { return isExtra; }
        set {isExtra = value; }
    }

    /// <summary>
    /// Chooses a sprite colour from 1 to 6 that differs from the previous block's colour. The
    /// caller stores the returned value for the next call.
    /// </summary>
    public int SetColour(int lastColour) {
        int colour = Random.Range(1, 7);
        while (colour == lastColour) {
            colour = Random.Range(1, 7);
        }
        sprite = GetComponent<UISprite>();
        if (sprite != null) {
            sprite.spriteName = "ice_" + colour;
        }
        return colour;
    }

    /// <summary> blinking function when the ice that player clicked exceeds the shape number the he/she needs to collect </summary>
    public void Flash() {
        // Three fade-out-and-in pulses, started 0.16 s apart, each taking 0.16 s.
        StartCoroutine(ChangeAlpha(0));
        StartCoroutine(ChangeAlpha(0.16f));
        StartCoroutine(ChangeAlpha(0.32f));
    }

    IEnumerator ChangeAlpha(float delay) {
        if (delay > 0) {
            yield return new WaitForSeconds(delay);
        }
        TweenAlpha.Begin(gameObject, 0.08f, 0f);
        yield return new WaitForSeconds(0.08f);
        TweenAlpha.Begin(gameObject, 0.08f, 1f);
    }
}


/// <summary>
/// Ice-stacking round: each column must receive exactly the count in that wave's pattern row.
/// </summary>
public class GameFishBall : GameBase {

    public GameObject icePrefab;
    public GameObject shape1Prefab;
    public GameObject shape2Prefab;
    public GameObject shape3Prefab;

    public AudioClip audioFall;
    public AudioClip audioArrived;

    /// <summary> Array for shape number separated into 3 columns </summary>
    private int[,] patterns;
    private float[] positionXs;
    /// <summary> Number of ice dropped in each column </summary>
    private int[] iceCount;

    private int maxWaveCount;
    private int[] Wave;

    private bool isCountingTime;
    private float totalTimeSpent;
    private float waveTimeSpent;
    private bool hasFailed;

    private float shapeBottomY = -113f;
    private float iceBottomY = -144f;
    /// <summary> ensure current ice's depth is above the ice that player has clicked before </summary>
    private int iceDepth = 13;
    /// <summary> the lastColour of the ice as we need to differentiate the colour of the ice </summary>
    private int lastColour = 1;

    /// <summary> record the ice that player has clicked, so that only those exceeds the shape number can flashing </summary>
    private List<FB_Ice> iceObjs;
    /// <summary> store the logo for game shape (include its edge) in the parent transform </summary>
    private List<GameObject> shapeObjs;
    /// <summary> store the time of the player's last drop </summary>
    private float lastClickTime;

    private int randomInt;

    protected override void Start() {
        base.Start();
        iceCount = new int[3];
        positionXs = new float[] { -212f, 0f, 208f };

        // One row per wave, giving the target counts for the left, middle and right columns. The
        // number of rows sets maxWaveCount.
        patterns = new int[,]{
            { 2, 3, 2 },
            { 3, 2, 3 },
            { 4, 4, 2 },
            { 4, 5, 3 },
            { 2, 4, 3 },
            { 5, 4, 3 },
            { 3, 4, 2 },
            { 4, 4, 2 },
        };

        maxWaveCount = patterns.GetLength(0);

        Wave = new int[maxWaveCount];
        for (int i = 0; i < maxWaveCount; i++) {
            Wave[i] = i;
        }

        iceObjs = new List<FB_Ice>();
        shapeObjs = new List<GameObject>();

        RestartGame();
    }

    protected override void StartGame() {
        StartCoroutine(NewWave(true, false));
        isPlaying = true;
        isCountingTime = true;
    }

    private void Update() {
        if (isCountingTime) {
            waveTimeSpent += Time.deltaTime * randomInt;
            UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent / randomInt);

            // The check waits until 0.3 s after the last drop, so a block that is still falling is
            // not judged mid-sequence.
            if (waveTimeSpent / randomInt - lastClickTime > 0.3f) // that time must >0.3 then can continue
            {
                CheckWaveFinished();
            }
            if (waveTimeSpent >= 99.9999f*randomInt) {
                waveTimeSpent = 99.9999f*randomInt;
                UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/randomInt);
            }
        }
    }

    /// <summary> The generation of game shape </summary>
    private void ShowShapes() {
        //create shapes for each column
        for (int i = 0; i < 3; i++) {
            AddColumn(i);
        }        
    }

    /// <summary> Actual Fish Icon Generate </summary>
    private void AddColumn(int columnId) {
        float bottomY = shapeBottomY;
        // Builds a stack of pieceCount - 1 body pieces (shape1), each with its edge (shape3) along
        // its bottom, and a top piece (shape2) above them.
        int pieceCount = patterns[Wave[currentWave], columnId];       // the number of fish icon
        for (int i = 0; i < pieceCount - 1; i++) {
            GameObject edge = (GameObject)Instantiate(shape3Prefab);
            edge.transform.parent = transform;
            edge.transform.localScale = new Vector3(shape3Prefab.transform.localScale.x, shape3Prefab.transform.localScale.y, shape3Prefab.transform.localScale.z);
            GameObject body = (GameObject)Instantiate(shape1Prefab);
            body.transform.parent = transform;
            body.transform.localScale = new Vector3(shape1Prefab.transform.localScale.x, shape1Prefab.transform.localScale.y, shape1Prefab.transform.localScale.z);
            if (i == 0) {
                bottomY = shapeBottomY;
            } else {
                // Each piece overlaps the one below by one unit, so the pieces join without gaps.
                bottomY = shapeBottomY + (shape1Prefab.transform.localScale.y - 1) * i;
            }
            edge.transform.localPosition = new Vector3(positionXs[columnId], bottomY - shape1Prefab.transform.localScale.y * 0.5f, 0f);
            body.transform.localPosition = new Vector3(positionXs[columnId], bottomY, 0f);
            shapeObjs.Add(body); shapeObjs.Add(edge);
        }
        GameObject top = (GameObject)Instantiate(shape2Prefab);
        top.transform.parent = transform;
        top.transform.localScale = new Vector3(shape2Prefab.transform.localScale.x, shape2Prefab.transform.localScale.y, shape2Prefab.transform.localScale.z);
        // With a single piece, the top piece goes at -(scaleY - 1) instead of stacking on body
        // pieces.
        if (pieceCount > 1) bottomY += shape1Prefab.transform.localScale.y - 1; else bottomY = -(shape1Prefab.transform.localScale.y - 1);
        top.transform.localPosition = new Vector3(positionXs[columnId], bottomY, 0f);
        shapeObjs.Add(top);
    }


    /// <summary> Ice generate function after the player clicked the test spots separated by 3 different column </summary>
    private void AddIce(int columnId) {
        if (isCountingTime) {
            lastClickTime = waveTimeSpent /randomInt;

            audioUtil.PlaySoundEffect(audioFall);

            float dropTime = 0.5f;      // the duration of the ice falling
            // Each column is capped at 10 blocks; further taps only play the sounds.
            if (iceCount[columnId] < 10) {
                iceCount[columnId]++;
                GameObject ice = (GameObject)Instantiate(icePrefab);
                ice.transform.parent = transform;
                ice.transform.localScale = new Vector3(icePrefab.transform.localScale.x, icePrefab.transform.localScale.y, icePrefab.transform.localScale.z);
                ice.transform.localPosition = new Vector3(positionXs[columnId], Screen.height, 0f);
                // Each new block gets a higher depth than every earlier one in the wave, so it
                // draws on top.
                iceDepth = iceDepth + 1;
                UISprite sp = ice.GetComponent<UISprite>();
                sp.depth = iceDepth;
                // the code above is to ensure the depth of the current ice is more than all previous ice to have a uniform
                // stack of ice logo.
                int stackHeight = iceCount[columnId];
                // position height adjustment, the larger stackHeight is, the higher the ice will stack
                float targetY = iceBottomY + (stackHeight - 1) * 103;
                
                FB_Ice iceScript = ice.GetComponent<FB_Ice>();
                if (iceScript != null) {
                    lastColour = iceScript.SetColour(lastColour);
                    // Blocks beyond the column's target are marked so that Failed can flash them.
                    if (iceCount[columnId] > patterns[Wave[currentWave], columnId]) {
                        iceScript.IsExtra = true;
                    }
                    iceObjs.Add(iceScript);
                }
                // Drop time falls with stack height: 0.5 for the 1st block, 0.34 for the 2nd, 0.18
                // for the 4th, and 0.15 from the 5th on.
                if (stackHeight > 4) {
                    dropTime = 0.15f;
                } else if (stackHeight > 1) {
                    dropTime -= 0.08f * stackHeight;
                }
                TweenPosition t = TweenPosition.Begin(ice, dropTime, new Vector3(ice.transform.localPosition.x, targetY, ice.transform.localPosition.z));
                t.method = UITweener.Method.EaseInQuad;
                t.ignoreTimeScale = false;
            }
            StartCoroutine(PlayFalledSF(dropTime));
        }
    }

    IEnumerator PlayFalledSF(float dropTime) {
        yield return new WaitForSeconds(dropTime);
        audioUtil.PlaySoundEffect(audioArrived);
    }

    /// <summary> Checks the columns against the pattern; on success records the wave time and moves to the next wave </summary>
    private void CheckWaveFinished() {
        // currentWave is -1 until the first wave has started.
        if (currentWave > -1) {
            bool finished = true;
            hasFailed = false;
            for (int i = 0; i < 3; i++) {
                if (iceCount[i] < patterns[Wave[currentWave], i]) {
                    finished = false;
                } else if (iceCount[i] > patterns[Wave[currentWave], i]) {
                    hasFailed = true;
                    break;
                }
            }
            if (hasFailed) {
                isCountingTime = false;
                isPlaying = false;
                if (!gameUtil.isArcadeMode) {
                    SetInstantFailMessage(Localization.instance.Get("lv_FishBall_fail"));
                    StartCoroutine(Failed());
                } else {
                    EndGame(true);
                    isPlaying = false;
                }
            } else if (finished && isCountingTime) {
                isCountingTime = false;
                totalTimeSpent += waveTimeSpent;
                if (currentWave < maxWaveCount - 1) {
                    StartCoroutine(NewWave(false, false));
                    isPlaying = false;
                } else {
                    FinishedAllWaves();
                }
            }
        }
    }

    public override void CleanGame() {
        if (iceObjs.Count > 0) {
            // Always removes at index 0 while counting i down from the starting size, so the whole
            // list is destroyed from the front.
            for (int i = iceObjs.Count, j = 0; j < i; i--) {
                Destroy(iceObjs[j].gameObject);
                iceObjs.RemoveAt(0);
            }

        }
        if (shapeObjs.Count > 0) {
            for (int i = shapeObjs.Count, j = 0; j < i; i--) {
                Destroy(shapeObjs[j]);
                shapeObjs.RemoveAt(0);
            }

        }
    }

    /// <summary> The failure part if the ice number exceeds the target number,
    /// the ice that exceed the requirement number will flash at the end of the game! </summary>
    private IEnumerator Failed() {
        foreach (FB_Ice iceObj in iceObjs) {
            if (iceObj.IsExtra) {
                iceObj.Flash();
            }
        }
        SetScore();
        yield return new WaitForSeconds(0.8f);
        dialogOut.gameObject.SetActive(true);
    }

    private void FinishedAllWaves() {
        EndGame(false);
    }

    private void BtnRedClicked() {
        AddIce(0);
    }

    private void BtnGreenClicked() {
        AddIce(1);
    }

    private void BtnBlueClicked() {
        AddIce(2);
    }

    public override void BtnReplayClicked() {
        if (isPlaying || dialogOut.gameObject.activeSelf) {
            base.BtnReplayClicked();
        }
    }

    public override void RestartGame() {
        StopAllCoroutines();

        base.RestartGame();

        CleanGame();

        randomInt = Random.Range(1, 9999);

        isPlaying = false;
        isCountingTime = false;
        totalTimeSpent = 0;
        // -1 so that the first NewWaveAfterShowingScore increments it to wave 0.
        currentWave = -1;
        ShuffleArray(Wave);
        waveTimeSpent = 0f*randomInt;

        iceDepth = 13;

        UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent / randomInt);
    }

    protected override int CalculateWaveScore() {
        int iceLastNum = iceObjs.Count;
        int toReturn = 0;
        // Score thresholds grow with the number of blocks dropped: 0.13 s per block for 1, and
        // 0.247 s per block for 2.
        if (waveTimeSpent < 0.13f * iceLastNum * randomInt) {
            toReturn = 1;
        } else if (waveTimeSpent < 0.247f * iceLastNum * randomInt) {
            toReturn = 2;
        }
        return toReturn;
    }

    protected override void NewWaveAfterShowingScore() {
        isPlaying = true;
        currentWave++;
        iceCount = new int[3];
        ShowShapes();
        isCountingTime = true;
        waveTimeSpent = 0;
        lastClickTime = 0;

        iceDepth = 13;
    }

    protected override void SetScore() {
        if (!hasFailed) {
            gameUtil.gameScore = totalTimeSpent / randomInt;
            gameUtil.checkScoreHackForTimer1(gameUtil.gameScore,totalTimeSpent, randomInt, 0);
        } else {
            // A failed run always scores the maximum time.
            gameUtil.gameScore = 99.99f;
        }
    }

    private void destroyClone() {
        GameObject[] tmpList = GameObject.FindGameObjectsWithTag("clone");
        foreach (GameObject go in tmpList) {
            Destroy(go);
        }
    }

    void ShuffleArray(int[] array) {
        for (int i = 0; i < array.Length; i++) {
            int tmp = array[i];
            int r = Random.Range(i, array.Length);
            array[i] = array[r];
            array[r] = tmp;
        }
    }
}
