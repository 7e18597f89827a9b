/*
 * Runs a five-round direction test on a scrolling chart, together with ET_EyeObj, which swaps a
 * sprite's image when a trigger is entered. resetPatterns fills patterns with random values from 0
 * to 2, with 10 to 14 entries per round. drawWave builds one shrinking row and a numeric label per
 * entry under GOEyetestPos. checkWrong compares each press with the current entry, a correct press
 * scrolls the chart and pointer through nextWord, and checkWaveEnd closes the round after its last
 * entry. Round times are summed into totalTimeSpent, which SetScore turns into hundredths of a
 * second.
 */
using UnityEngine;
using System.Collections;

public class ET_EyeObj : MonoBehaviour {
    public string spriteName;
    
    void Start () {
        
    }
    
    void Update () {
        
    }
    
    /// <summary>
    /// Replaces this object's sprite with spriteName whenever any collider enters its trigger.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        gameObject.GetComponent<UISprite>().spriteName = spriteName;
    }
}

public class GameEyetest : GameBase {
    public GameObject degreePrefab;
    private int maxWaveCount = 5;

    private int wave;
    /// <summary>
    /// Per round, the sequence of button numbers the player must press. Its length sets the round's
    /// row count.
    /// </summary>
    int[][] patterns;
    /// <summary>
    /// Index of the next expected entry in the current round. It also sets how far nextWord
    /// scrolls.
    /// </summary>
    int curNumber;

    bool isCountingTime;

    float totalTimeSpent;
    float waveTimeSpent;
    private bool hasFailed;

    public GameObject[] eyetestPrefab = new GameObject[0];
    public Vector3[] eyetestScale = new Vector3[0];

    float shiftPosY = 300;
    public GameObject pointer;
    Vector3 pointerPosOriginal;

    /// <summary>
    /// Each row is this factor smaller than the row before it.
    /// </summary>
    float shiftScale = 0.9f;
    float movePosY = 300;

    Vector3 eyetestListOri = new Vector3();
    float rangeOfWord = 180;
    float degreeValue = 1;
    
    /// <summary>
    /// The inner arrays must be allocated before resetPatterns fills them. The chart's start
    /// position is captured before RestartGame restores it.
    /// </summary>
    protected override void Start () {
        base.Start();
        pointerPosOriginal = pointer.transform.localPosition;
        patterns = new int[maxWaveCount][];
        patterns[0] = new int[10];
        patterns[1] = new int[11];
        patterns[2] = new int[12];
        patterns[3] = new int[13];
        patterns[4] = new int[14];
        
        resetPatterns();
        
        eyetestListOri = GameObject.Find("GOEyetestPos").transform.localPosition;

        RestartGame();
    }

    void Update() {
        if (isCountingTime) {
            // Counted in seconds, unlike the millisecond timers in the other games.
            waveTimeSpent += Time.deltaTime;
            UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent);
        }
    }

    protected override void StartGame() {
        // Timing starts at once, because RestartGame has already drawn the first round.
        isCountingTime = true;
        isPlaying = true;
    }

    private void drawWave() {
        GameObject[] eyetestObj = new GameObject[patterns[wave].Length];
        GameObject[] degreeObj = new GameObject[patterns[wave].Length];
        Vector3 pos = new Vector3(0, 0, 0), scale = new Vector3(0, 0, 0);

        for (int i = 0; i < patterns[wave].Length; i++) {
            eyetestObj[i] = Instantiate(eyetestPrefab[patterns[wave][i]]) as GameObject;
            eyetestObj[i].transform.parent = GameObject.Find("GOEyetestPos").transform;
            pos = eyetestObj[i].transform.parent.position;
            scale = eyetestScale[patterns[wave][i]];

            // Row i ends up at the prefab scale times 0.9 to the power i. For example, row 3 is
            // 0.729 of the base size.
            for (int j = 0; j < i; j++) {
                scale.x *= shiftScale;
                scale.y *= shiftScale;
            }

            eyetestObj[i].transform.localScale = scale;
            // (20 - (20 - i)) is simply i, so the offset is 300i - 9i². For example, row 2 sits at
            // 600 - 36 = 564.
            pos.y += shiftPosY * i - i * (rangeOfWord * ((20 - (20 - i)) / 20f));

            eyetestObj[i].transform.localPosition = pos;

            degreeObj[i] = Instantiate(degreePrefab) as GameObject;
            degreeObj[i].transform.parent = GameObject.Find("GOEyetestPos").transform;
            degreeObj[i].transform.localScale = degreePrefab.transform.localScale;
            pos = degreePrefab.transform.localPosition;
            pos.y += shiftPosY * i - i * (rangeOfWord * ((20 - (20 - i)) / 20f));
            degreeObj[i].transform.localPosition = pos;

            UILabel degreeLbl = degreeObj[i].GetComponent<UILabel>();
            // Labels count up by 0.1 across all waves; degreeValue is reset only on restart, so
            // wave 2 continues where wave 1 stopped.
            degreeLbl.text = string.Format("{0:F1}", degreeValue);
            degreeValue += 0.1f;
        }
    }

    private void nextWord() {
        GameObject chart = GameObject.Find("GOEyetestPos");
        Vector3 toPos = new Vector3(0, 0, 0);
        toPos = chart.transform.localPosition;
        // The scroll step shrinks as curNumber grows: 300 at curNumber 0, and 300 - 73 = 227 at
        // curNumber 4. It uses the value before the increment below.
        toPos.y -= (movePosY - (365f * (20 - (20 - curNumber)) / 20f));
        TweenPosition tween = TweenPosition.Begin(chart, 0.1f, toPos);
        tween.ignoreTimeScale = false;

        movePointer();
        curNumber++;
    }

    private void movePointer() {
        Vector3 toPos = pointer.transform.localPosition;
        toPos.x += 8;
        toPos.y -= 3;
        TweenPosition tween = TweenPosition.Begin(pointer, 0.2f, toPos);
        tween.method = UITweener.Method.Linear;
        tween.ignoreTimeScale = false;
    }

    private void resetPointer() {
        TweenPosition tween = TweenPosition.Begin(pointer, 0.2f, pointerPosOriginal);
        tween.method = UITweener.Method.Linear;
        tween.ignoreTimeScale = false;
    }

    /// <summary>
    /// Red maps to 2 and Blue to 0, the reverse of the order used by the other games.
    /// </summary>
    void BtnRedClicked() {
        BtnClicked(2);
    }

    void BtnGreenClicked() {
        BtnClicked(1);
    }

    void BtnBlueClicked() {
        BtnClicked(0);
    }

    /// <summary>
    /// checkWaveEnd runs even after a wrong press. Because curNumber did not advance, it cannot end
    /// the round in that case.
    /// </summary>
    void BtnClicked(int num) {
        if ( isCountingTime && !hasFailed) {
            checkWrong(num);
            if (!hasFailed) {
                nextWord();
            }
            checkWaveEnd(num);
        }
    }

    public override void BtnReplayClicked() {
        base.BtnReplayClicked();
        if (isPlaying) {
            RestartGame();
        }
    }

    void checkWrong(int num) {
        if (patterns[wave][curNumber] == num) {
        } else {
            SetInstantFailMessage("Press the right direction.");
            StartCoroutine(Failed());
            hasFailed = true;
            isCountingTime = false;
        }
    }

    void checkWaveEnd(int num) {
        // curNumber has just been advanced, so the round ends when it equals the length. For
        // example, with 10 entries this happens after the tenth correct press.
        if (curNumber + 1 > patterns[wave].Length) {
            isCountingTime = false;
            totalTimeSpent += waveTimeSpent;

            // Index 4 is the last round, so reaching it ends the game.
            if (wave < maxWaveCount - 1) {
                StartCoroutine(NewWave(false, false));
                isPlaying = false;
            } else {
                EndGame(true);
                isPlaying = false;
            }
        }
    }

    IEnumerator Failed() {
        isPlaying = false;
        yield return new WaitForSeconds(0.5f);
        dialogOut.gameObject.SetActive(true);
    }
    
    public override void CleanGame() {
        DestroyClone();
    }

    /// <summary>
    /// The chart position, degree labels and patterns are all reset, and the patterns are re-rolled
    /// before drawWave builds the first round.
    /// </summary>
    public override void RestartGame() {
        StopAllCoroutines();
        base.RestartGame();

        CleanGame();

        isPlaying = false;
        isCountingTime = false;

        wave = 0;
        curNumber = 0;

        degreeValue = 1;
        GameObject.Find("GOEyetestPos").transform.localPosition = eyetestListOri;

        totalTimeSpent = 0;
        waveTimeSpent = 0;
        hasFailed = false;
        UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent);

        resetPointer();
        resetPatterns();
        drawWave();
    }

    /// <summary>
    /// Thresholds are in seconds. For example, a round of 7 s gives 2, and a round of 12 s gives 0.
    /// </summary>
    protected override int CalculateWaveScore(){
        int addScore = 0;
        if (waveTimeSpent < 5) {
            addScore = 1;
        } else if (waveTimeSpent < 10) {
            addScore = 2;
        }
        
        return addScore;
    }

    /// <summary>
    /// The chart and pointer are restored and the previous rows destroyed before the next round is
    /// drawn. The timer restarts immediately.
    /// </summary>
    protected override void NewWaveAfterShowingScore() {
        isPlaying = true;
        wave ++;
        curNumber = 0;

        GameObject.Find("GOEyetestPos").transform.localPosition = eyetestListOri;

        resetPointer();
        DestroyClone();
        isCountingTime = true;
        waveTimeSpent = 0;
        hasFailed = false;

        drawWave();
    }

    protected override void SetScore() {
        // Drops everything below hundredths, then scales by 100. For example, 12.3456 s becomes
        // 12.34 and then 1234.
        gameUtil.gameScore = (totalTimeSpent - (float)(totalTimeSpent % 0.01)) * 100;
    }
    
    private void DestroyClone(){
        GameObject[] cloneObjs = GameObject.FindGameObjectsWithTag("clone");
        foreach (Object cloneObj in cloneObjs) {
            Destroy(cloneObj);
        }
    }
    
    /// <summary>
    /// Re-rolls every round's sequence with values from 0 to 2.
    /// </summary>
    void resetPatterns() {
        for (int i = 0; i < maxWaveCount; i++) {
            for (int j = 0; j < patterns[i].Length; j++) {
                patterns[i][j] = Random.Range(0, 3);
            }
        }
    }
}
