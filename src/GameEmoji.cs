/*
 * Runs a timed emoji-matching game over 20 rounds of three cards. Start builds the round plan in
 * hasSame, RestartGame shuffles it, and payCard deals each round. Rounds marked 0 show three
 * different emojis and chain to the next round after a second. Rounds marked 1 show a pair and
 * start the timer, and the last round shows three alike. Each press sets btnClick and goes through
 * checkAns, which either finishes the round with NewWave or EndGame, or starts showFail. Times are
 * stored multiplied by randomInt, a multiplier from 1 to 9998 redrawn on each restart, and are
 * divided back out for display and scoring.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class GameEmoji : GameBase {
    /// <summary>
    /// Index into hasSame. payCard advances it for all-different rounds, which are never answered,
    /// and NewWaveAfterShowingScore advances it for answered ones.
    /// </summary>
    private int wave;
    private int maxWaveCount = 20;
    /// <summary>
    /// Number of pair rounds. Only these and the final all-same round run the timer and add to
    /// totalTimeSpent.
    /// </summary>
    private int sameWave = 8;
    /// <summary>
    /// Sprite suffixes run from 1 to emojiAmount. It must be at least 3, or the all-different
    /// redraw loops in payCard can never find three distinct names.
    /// </summary>
    private int emojiAmount = 6;

    /// <summary>
    /// True only while a pair or the final trio is on screen and unanswered. BtnClicked treats a
    /// press made while it is false as a failure.
    /// </summary>
    private bool isCountingTime;

    private float totalTimeSpent;
    /// <summary>
    /// Milliseconds for the current round, multiplied by randomInt.
    /// </summary>
    private float waveTimeSpent;
    /// <summary>
    /// Set by showFail. It stops the payCard chain, blocks further presses and makes SetScore
    /// report 9999.
    /// </summary>
    private bool hasFailed;

    /// <summary>
    /// The newEmoji objects are the cards just dealt. The oldEmoji objects are the previous round's
    /// cards, destroyed once the new ones are in place.
    /// </summary>
    private GameObject newEmojiObj0;
    private GameObject newEmojiObj1;
    private GameObject newEmojiObj2;
    private GameObject oldEmojiObj0;
    private GameObject oldEmojiObj1;
    private GameObject oldEmojiObj2;

    public GameObject[] prefabEmoji;

    /// <summary>
    /// One entry per round: 1 for a pair, 0 for all different, 2 for all same.
    /// </summary>
    private int[] hasSame;
    /// <summary>
    /// Position of the odd card (0 left, 1 middle, 2 right), or 3 when all three match. checkAns
    /// reads it.
    /// </summary>
    private int currentEmojiAns;
    private bool[] btnClick;

    public GameObject ImgCross;

    // anti hack
    private int randomInt;

    // audio
    public AudioClip audioFail;

    protected override void Start() {
        base.Start();
        // btnClick must exist before RestartGame runs, because RestartGame clears it.
        btnClick = new bool[3];
        hasSame = new int[maxWaveCount];
        // With 20 rounds and sameWave 8, indices 0 to 7 get 1, indices 8 to 18 get 0 and index 19
        // gets 2. The shuffle in RestartGame then spreads the 1s without moving the final 2.
        for (int i = 0; i < maxWaveCount; i++) {
            if (i < sameWave) {
                hasSame[i] = 1;
            } else if ( i == maxWaveCount-1 ) {
                hasSame[i] = 2;
            } else {
                hasSame[i] = 0;
            }
        }
        RestartGame();
    }

    protected override void StartGame() {
        // The timer stays off here. payCard turns it on once a pair has finished sliding in.
        isCountingTime = false;
        isPlaying = true;
        StartCoroutine(payCard());
    }

    void Update() {
        if (isCountingTime) {
            // At 60 frames per second about 16.7 ms is added per frame, scaled by randomInt. The
            // label divides the scale back out, and the value is capped at 9999 ms so the
            // four-digit label never overflows.
            waveTimeSpent += Time.deltaTime * 1000 * randomInt;
            lblTimer1.text = string.Format("{0:D4}", (int)(waveTimeSpent / randomInt));
            if (waveTimeSpent >= 9999 * randomInt) {
                waveTimeSpent = 9999 * randomInt;
                lblTimer1.text = string.Format("{0:D4}", (int)(waveTimeSpent / randomInt));
            }
        }
    }

    /// <summary>
    /// Deals three new cards from prefabEmoji[0..2], parents them here and points each card's tween
    /// at a fixed slot: left, middle or right. Random.Range(-0, 0) returns 0, so no offset or tilt
    /// is added. hasSame[wave] then decides which sprites the cards get and what happens next.
    /// </summary>
    protected virtual IEnumerator payCard() {
        Quaternion rotation = Quaternion.identity;
        newEmojiObj0 = Instantiate(prefabEmoji[0]) as GameObject;
        UISprite newEmojiObj0Sprite = newEmojiObj0.GetComponent<UISprite>();
        newEmojiObj0.transform.parent = transform;
        newEmojiObj0.transform.localScale = prefabEmoji[0].transform.localScale;
        TweenPosition tweenP = newEmojiObj0.GetComponent<TweenPosition>();
        tweenP.to = new Vector3(-188 + Random.Range(-0, 0), 24 + Random.Range(-0, 0), 0);
        rotation.eulerAngles = new Vector3(0, 0, 0 + Random.Range(-0, 0));
        newEmojiObj0.transform.localRotation = rotation;

        newEmojiObj1 = Instantiate(prefabEmoji[1]) as GameObject;
        UISprite newEmojiObj1Sprite = newEmojiObj1.GetComponent<UISprite>();
        newEmojiObj1.transform.parent = transform;
        newEmojiObj1.transform.localScale = prefabEmoji[1].transform.localScale;
        tweenP = newEmojiObj1.GetComponent<TweenPosition>();
        tweenP.to = new Vector3(0 + Random.Range(-0, 0), -20 + Random.Range(-0, 0), 0);
        rotation.eulerAngles = new Vector3(0, 0, 0 + Random.Range(-0, 0));
        newEmojiObj1.transform.localRotation = rotation;

        newEmojiObj2 = Instantiate(prefabEmoji[2]) as GameObject;
        UISprite newEmojiObj2Sprite = newEmojiObj2.GetComponent<UISprite>();
        newEmojiObj2.transform.parent = transform;
        newEmojiObj2.transform.localScale = prefabEmoji[2].transform.localScale;
        tweenP = newEmojiObj2.GetComponent<TweenPosition>();
        tweenP.to = new Vector3(195 + Random.Range(-0, 0), 34 + Random.Range(-0, 0), 0);
        rotation.eulerAngles = new Vector3(0, 0, 0 + Random.Range(-0, 0));
        newEmojiObj2.transform.localRotation = rotation;

        switch (hasSame[wave]) {
            case 0: // all different
                // The integer Random.Range excludes its upper bound, so the suffix falls between 1
                // and emojiAmount.
                newEmojiObj0Sprite.spriteName = "emoji_egg-" + Random.Range(1, emojiAmount + 1);
                newEmojiObj1Sprite.spriteName = "emoji_egg-" + Random.Range(1, emojiAmount + 1);
                newEmojiObj2Sprite.spriteName = "emoji_egg-" + Random.Range(1, emojiAmount + 1);
                // These redraws make all three names distinct, so no pair is ever shown in this
                // kind of round.
                while (newEmojiObj0Sprite.spriteName == newEmojiObj1Sprite.spriteName) {
                    newEmojiObj1Sprite.spriteName = "emoji_egg-" + Random.Range(1, emojiAmount + 1);
                }
                while (newEmojiObj2Sprite.spriteName == newEmojiObj0Sprite.spriteName || newEmojiObj2Sprite.spriteName == newEmojiObj1Sprite.spriteName) {
                    newEmojiObj2Sprite.spriteName = "emoji_egg-" + Random.Range(1, emojiAmount + 1);
                }
                // Any press during this round fails, because isCountingTime stays false. After one
                // second the old cards are removed and the next round is dealt by a recursive
                // call, unless a failure has happened.
                wave++;

                yield return new WaitForSeconds(1);
                Destroy(oldEmojiObj0);
                Destroy(oldEmojiObj1);
                Destroy(oldEmojiObj2);

                oldEmojiObj0 = newEmojiObj0;
                oldEmojiObj1 = newEmojiObj1;
                oldEmojiObj2 = newEmojiObj2;

                if (!hasFailed) {
                    StartCoroutine(payCard());
                }
                break;
            case 1: // two of three same
                // currentEmojiAns is the odd position. For example, with the value 2 the left card
                // gets r2 while the middle and right cards get r, and checkAns case 2 then expects
                // middle plus right.
                currentEmojiAns = Random.Range(0, 3);
                int r = Random.Range(1, emojiAmount + 1);
                int r2 = Random.Range(1, emojiAmount + 1);
                // r2 is redrawn until it differs from r, so exactly two cards match.
                while (r2 == r) {
                    r2 = Random.Range(1, emojiAmount + 1);
                }
                switch (currentEmojiAns) {
                    case 0:
                        newEmojiObj0Sprite.spriteName = "emoji_egg-" + r;
                        newEmojiObj1Sprite.spriteName = "emoji_egg-" + r;
                        newEmojiObj2Sprite.spriteName = "emoji_egg-" + r2;
                        break;
                    case 1:
                        newEmojiObj0Sprite.spriteName = "emoji_egg-" + r;
                        newEmojiObj1Sprite.spriteName = "emoji_egg-" + r2;
                        newEmojiObj2Sprite.spriteName = "emoji_egg-" + r;
                        break;
                    case 2:
                        newEmojiObj0Sprite.spriteName = "emoji_egg-" + r2;
                        newEmojiObj1Sprite.spriteName = "emoji_egg-" + r;
                        newEmojiObj2Sprite.spriteName = "emoji_egg-" + r;
                        break;
                }
                // At this point tweenP is the right card's tween. The timer starts only after that
                // tween's duration, so presses made while the cards are still moving count as
                // failures.
                yield return new WaitForSeconds(tweenP.duration);
                isCountingTime = true;

                Destroy(oldEmojiObj0);
                Destroy(oldEmojiObj1);
                Destroy(oldEmojiObj2);

                oldEmojiObj0 = newEmojiObj0;
                oldEmojiObj1 = newEmojiObj1;
                oldEmojiObj2 = newEmojiObj2;

                break;
            case 2: // all same
                // The value 3 makes checkAns require all three buttons.
                currentEmojiAns = 3;
                int r3 = Random.Range(1, emojiAmount + 1);
                newEmojiObj0Sprite.spriteName = "emoji_egg-" + r3;
                newEmojiObj1Sprite.spriteName = "emoji_egg-" + r3;
                newEmojiObj2Sprite.spriteName = "emoji_egg-" + r3;

                yield return new WaitForSeconds(tweenP.duration);
                isCountingTime = true;
                break;
        }
    }

    /// <summary>
    /// Called after each accepted press. A round passes once both matching positions have been
    /// pressed, in any order, or all three in the final round. A press on the odd card fails the
    /// round, and a single matching press just waits. On a pass, the round time is added to
    /// totalTimeSpent and either the next round or the end of the game follows.
    /// </summary>
    void checkAns() {
        switch (currentEmojiAns) {
            case 0: // left + mid = clicked
                if (btnClick[0] && btnClick[1]) {
                    isCountingTime = false;
                    totalTimeSpent += waveTimeSpent;

                    // The last index, 19, always holds the all-same round, so reaching it here
                    // ends the game instead of starting another round.
                    if (wave < maxWaveCount - 1) {
                        StartCoroutine(NewWave(false, false));
                        isPlaying = false;
                    } else {
                        EndGame(false);
                        isPlaying = false;
                    }
                } else if (btnClick[2]) {
                    StartCoroutine(showFail());
                }
                break;
            case 1: // left + right = clicked
                if (btnClick[0] && btnClick[2]) {
                    isCountingTime = false;
                    totalTimeSpent += waveTimeSpent;

                    if (wave < maxWaveCount - 1) {
                        StartCoroutine(NewWave(false, false));
                        isPlaying = false;
                    } else {
                        EndGame(false);
                        isPlaying = false;
                    }
                } else if (btnClick[1]) {
                    StartCoroutine(showFail());
                }
                break;
            case 2: // mid + right = clicked
                if (btnClick[1] && btnClick[2]) {
                    isCountingTime = false;
                    totalTimeSpent += waveTimeSpent;

                    if (wave < maxWaveCount - 1) {
                        StartCoroutine(NewWave(false, false));
                        isPlaying = false;
                    } else {
                        EndGame(false);
                        isPlaying = false;
                    }
                } else if (btnClick[0]) {
                    StartCoroutine(showFail());
                }
                break;
            case 3: // all clicked
                // There is no failing branch here, because every card is a correct choice.
                if (btnClick[0] && btnClick[1] && btnClick[2]) {
                    isCountingTime = false;
                    totalTimeSpent += waveTimeSpent;

                    if (wave < maxWaveCount - 1) {
                        StartCoroutine(NewWave(false, false));
                        isPlaying = false;
                    } else {
                        EndGame(false);
                        isPlaying = false;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Plays the fail sound and shows the red cross. hasFailed is set before the wait so that no
    /// press or payCard chain can act during the 0.6 s animation.
    /// </summary>
    IEnumerator showFail() {
        AudioUtil.GetInstance().PlaySoundEffect(audioFail);
        hasFailed = true;
        // show red X
        ImgCross.SetActive(true);
        Vector3 oriScale = ImgCross.gameObject.transform.localScale;
        // The cross starts at 80% of its size and grows to 120% over 0.1 s. The second tween,
        // delayed by 0.1 s, brings it back to the original size.
        ImgCross.gameObject.transform.localScale = new Vector3(oriScale.x*0.8f, oriScale.y*0.8f, 1);
        TweenParms parms_big = (new TweenParms()).Prop("localScale", new Vector3(oriScale.x * 1.2f, oriScale.y * 1.2f, 1)).Ease(EaseType.EaseInOutBounce);
        HOTween.To(ImgCross.gameObject.transform, 0.1f, parms_big);

        TweenParms parms_normal = (new TweenParms()).Prop("localScale", new Vector3(oriScale.x, oriScale.y, 1)).Ease(EaseType.EaseInOutBounce).Delay(0.1f);
        HOTween.To(ImgCross.gameObject.transform, 0.1f, parms_normal);

        isCountingTime = false;
        yield return new WaitForSeconds(0.6f);
        ImgCross.SetActive(false);

        // Outside arcade mode the run fails at once with a message. In arcade mode the game ends
        // through EndGame instead.
        if (!gameUtil.isArcadeMode) { // instant fail
            SetInstantFailMessage(Localization.instance.Get("lv_Emoji_fail_1"));
            StartCoroutine(Failed());
        } else {
            EndGame(true);
            isPlaying = false;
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
    /// A press counts only while the timer runs. Any other press while playing, such as during an
    /// all-different round or while cards slide in, is a failure.
    /// </summary>
    void BtnClicked(int num) {
        if (isPlaying && isCountingTime && !hasFailed) {
            btnClick[num] = true;
            checkAns();
        } else if (isPlaying && !isCountingTime && !hasFailed) {
            StartCoroutine(showFail());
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

    /// <summary>
    /// Replay is only honoured during play or while the result dialog is shown.
    /// </summary>
    public override void BtnReplayClicked() {
        if (isPlaying || dialogOut.gameObject.activeSelf) {
            base.BtnReplayClicked();
        }
    }

    public override void RestartGame() {
        // Coroutines stop first, so a pending payCard chain or showFail from the previous run
        // cannot deal cards or fail into the new one.
        StopAllCoroutines();
        base.RestartGame();

        DestroyClone();

        // anti hack
        randomInt = Random.Range(1, 9999);

        isPlaying = false;
        isCountingTime = false;

        totalTimeSpent = 0;
        waveTimeSpent = 0 * randomInt;
        wave = 0;
        lblTimer1.text = "0000";

        hasFailed = false;

        ImgCross.SetActive(false);

        // Reshuffled on every restart, so the pair rounds fall at different positions each run.
        NewShuffleArray(hasSame);

        for (int i = 0; i < 3; i++) {
            btnClick[i] = false;
        }
    }

    /// <summary>
    /// Thresholds are scaled like waveTimeSpent. For example, a 500 ms round gives 2, a 400 ms
    /// round gives 1 and a 700 ms round gives 0.
    /// </summary>
    protected override int CalculateWaveScore(){
        int addScore = 0;
        if (waveTimeSpent < 450 * randomInt) {
            addScore = 1;
        } else if (waveTimeSpent < 600 * randomInt) {
            addScore = 2;
        }
        return addScore;
    }

    /// <summary>
    /// Runs for each answered round. It resets the timer and presses, advances wave past the round
    /// just answered and deals the next one.
    /// </summary>
    protected override void NewWaveAfterShowingScore() {
        isPlaying = true;
        wave ++;
        isCountingTime = false;
        waveTimeSpent = 0 * randomInt;
        lblTimer1.text = "0000";
        hasFailed = false;
        for (int i = 0; i < 3; i++) {
            btnClick[i] = false;
        }

        StartCoroutine(payCard());
    }

    protected override void SetScore() {
        if (!hasFailed) {
            // Average ms per scored wave: total time over sameWave + 1, since the two-of-three
            // waves and the final all-same wave add time. A failed run scores the 9999 maximum.
            gameUtil.gameScore = (int)((totalTimeSpent / randomInt) / (sameWave + 1));
            gameUtil.checkScoreHackForTimer2ms((int)gameUtil.gameScore, totalTimeSpent, randomInt, sameWave + 1);
        } else {
            gameUtil.gameScore = 9999;
        }
    }

    /// <summary>
    /// hasFailed is already true when this runs, so SetScore records 9999. The result dialog
    /// appears 0.5 s later.
    /// </summary>
    IEnumerator Failed() {
        base.FailGame();
        isPlaying = false;
        isCountingTime = false;
        SetScore();
        yield return new WaitForSeconds(0.5f);
        dialogOut.gameObject.SetActive(true);
        StopAllCoroutines();
    }

    /// <summary>
    /// Rewinds every TweenPosition, TweenRotation and TweenTransform found on objects tagged
    /// "tween".
    /// </summary>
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

    /// <summary>
    /// Disables the same three tween kinds on objects tagged "tween", freezing them where they are.
    /// </summary>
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

    /// <summary>
    /// Destroys every object tagged "clone".
    /// </summary>
    private void DestroyClone() {
        GameObject[] cloneObjs = GameObject.FindGameObjectsWithTag("clone");
        foreach (Object cloneObj in cloneObjs) {
            Destroy(cloneObj);
        }
    }

    /// <summary>
    /// Swaps each index with a random index from itself to the end of the array.
    /// </summary>
    void ShuffleArray(int[] array) {
        for (int i = 0; i < array.Length; i++) {
            int tmp = array[i];
            int r = UnityEngine.Random.Range(i, array.Length);
            array[i] = array[r];
            array[r] = tmp;
        }
    }

    /// <summary>
    /// The exclusive bound Length - 1 means the last index is never chosen for an earlier position,
    /// and at i = Length - 1 the range collapses to that index. The final entry, the all-same
    /// round, therefore stays last. With 20 entries, r falls between i and 18.
    /// </summary>
    void NewShuffleArray(int[] array) {
        for (int i = 0; i < array.Length; i++) {
            int tmp = array[i];
            int r = UnityEngine.Random.Range(i, array.Length - 1);
            array[i] = array[r];
            array[r] = tmp;
        }
    }
}
