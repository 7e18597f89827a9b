/*
 * Runs a timed box-clearing minigame: boxes spawn into three columns, and pressing the red, green
 * or blue button clears the next box in id order if it sits in that column; otherwise a cross
 * flashes and input pauses briefly. Elapsed time and the expected id are stored multiplied by
 * randomInt, which is picked anew on each restart, and are divided by it whenever they are shown,
 * compared or scored. RestartGame and NewWaveAfterShowingScore rebuild the boxes and reset the
 * counters. StartGame starts the timer that Update advances, and clearing the last box stops it
 * and calls EndGame.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class GameBoxClear : GameBase {
	
	private int wave;
	
	private bool isCountingTime;
	private float totalTimeSpent;
	private float waveTimeSpent;
	
	private bool hasFailed;
	public AudioClip audioClear;
	public GameObject grpBox;
	public GameObject prefabBox;
	public GameObject[] startPos;
	
	/// <summary>
	/// Number of boxes placed so far in each of the three columns; buildBox caps each count at
	/// maxAmount.
	/// </summary>
	private int[] amountBox; 
	private bool isBoxClearing;
	private int maxWaveCount = 4;
	public int maxBox=15;
	private int maxAmount =5;
	/// <summary>
	/// Id of the next box to clear, times randomInt: with randomInt 7 it starts at 7, and each
	/// clear adds 7.
	/// </summary>
	private int currentId= 1;
	public GameObject ImgCross;
	
	public AudioClip audioFail;
	
	// Use this for initialization
	protected override void Start () {
		
		base.Start();
		
		amountBox = new int[3];
        RestartGame();
	}
	
	
	protected override void StartGame()
	{
		isCountingTime = true;
		isPlaying =true;
	}
	
	
	/// <summary>
	/// Scale factor set by RestartGame that time and currentId are stored multiplied by.
	/// </summary>
	private int randomInt;
	// Update is called once per frame
	
	void Update () {
	
		if(isCountingTime)
		{
		
			// With randomInt 3, two seconds add 6, and the timer shows 6 / 3 = 2.
			waveTimeSpent +=(Time.deltaTime*randomInt);
            UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/ randomInt);
            		 
			// Clamps the shown time at 99.9999 seconds.
			if (waveTimeSpent >= (99.9999f * randomInt))
			{
				waveTimeSpent = (99.9999f*randomInt);
                UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/ randomInt);
			}
		}
	}
	
	IEnumerator buildBox(){
		
		for(int j =0; j<amountBox.Length;j++){
			amountBox[j] =0;
		}
		
		// The loop starts at 1, so maxBox 15 yields 14 boxes with ids 1 to 14, spawned 0.1 s
		// apart.
		for(int i = 1; i< maxBox ; i++){
			GameObject newBox = (GameObject)Instantiate(prefabBox);
			newBox.transform.parent = grpBox.transform;
			newBox.transform.localScale = prefabBox.transform.localScale;
			BC_Box script = newBox.GetComponent<BC_Box>();
			script.column = Random.Range(0,3);
			// Rerolls full columns; three columns of 5 hold 15 boxes, so this loop ends only while
			// maxBox - 1 is at most 15.
			while(amountBox[script.column] == maxAmount){
				script.column = Random.Range(0,3);
			}
			
			newBox.transform.position = startPos[script.column].transform.position;
			amountBox[script.column]++;
			script.id = i;
			
			yield return new WaitForSeconds(0.1f);
		}
		
		
	}
	
	void clearBox(int num){
		
		BC_Box[] boxSc = grpBox.GetComponentsInChildren<BC_Box>();
		foreach(BC_Box b in boxSc){
			// isBoxClearing is set after the first box either way, so only the first box returned
			// decides the outcome; boxes are parented in id order, so that is the earliest-created
			// box still present.
			if(!isBoxClearing){
				if(b.id == currentId/ randomInt  && b.column == num){
				
					AudioUtil.GetInstance().PlaySoundEffect(audioClear);
					
					b.clear();
					currentId+=(1 * randomInt);
					isBoxClearing = true;
				}
				else{
					StartCoroutine(showFail());
					isBoxClearing = true;
				}					
			}
		}
		isBoxClearing = false;
			
		// After ids 1 to 14 are cleared, currentId is 15 * randomInt, which equals maxBox *
		// randomInt.
		if(currentId == maxBox*randomInt){
			isCountingTime = false;
			EndGame(false);
			isPlaying = false;
		}
	}
	
	/// <summary>
	/// hasFailed blocks BtnClicked until the cross hides 0.6 s later, so two runs cannot overlap
	/// and oriScale is always the resting scale.
	/// </summary>
	IEnumerator showFail(){
		AudioUtil.GetInstance().PlaySoundEffect(audioFail);
		hasFailed = true;
		ImgCross.SetActive(true);
		Vector3 oriScale = ImgCross.gameObject.transform.localScale;
		ImgCross.gameObject.transform.localScale = new Vector3(oriScale.x*0.8f, oriScale.y*0.8f, 1);
		// The cross grows from 0.8 to 1.2 of its resting scale in 0.1 s, then eases back to it
		// after a 0.1 s delay.
		TweenParms parms = new TweenParms().Prop("localScale", new Vector3(oriScale.x*1.2f, oriScale.y*1.2f, 1)).Ease(EaseType.EaseInOutBounce);
		HOTween.To(ImgCross.gameObject.transform, 0.1f, parms);
		parms = new TweenParms().Prop("localScale", new Vector3(oriScale.x, oriScale.y, 1)).Ease(EaseType.EaseInOutBounce).Delay(0.1f);
		HOTween.To(ImgCross.gameObject.transform, 0.1f, parms);
		yield return new WaitForSeconds(0.6f);
		ImgCross.SetActive(false);
		hasFailed = false;

	}
	
	/// <summary>
	/// Red, green and blue map to columns 0, 1 and 2, which are the indices into startPos.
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
	
	void BtnClicked(int num){
		if (isCountingTime && !hasFailed)
        {
            clearBox(num);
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
        // Replay is honored only during play or while the result dialog is showing.
        if (isPlaying || dialogOut.gameObject.activeSelf)
        {
            base.BtnReplayClicked();
        }

    }


    public override void RestartGame( )
    {
        // Stopping coroutines first keeps an earlier buildBox or showFail from running on into the
        // new round.
        StopAllCoroutines();
        base.RestartGame();
		destroyClone();
		// Integer Random.Range excludes the upper bound, giving 1 to 9998; the value is never
		// zero, so the divisions by it are defined.
		randomInt = Random.Range(1,9999);
        isPlaying = false;
        isCountingTime = false;
		hasFailed = false;
        totalTimeSpent = 0;
        waveTimeSpent = 0;
        wave = 0;
        UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/ randomInt);
        		
		StartCoroutine(buildBox());
		currentId = 1 * randomInt;
		isBoxClearing =false;
    }

    protected override int CalculateWaveScore()
    {
        int result = 0;

        // Below 3 s scores 1, below 6 s scores 2, and anything slower scores 0.
        if (waveTimeSpent < 3f * randomInt)
        {
            result = 1;
        }
        else if (waveTimeSpent < 6f * randomInt)
        {
            result = 2;
        }
        return result;
    }
	

    protected override void NewWaveAfterShowingScore()
    {
		isPlaying = true;
        wave++;
                
        // Among these methods, only StartGame sets isCountingTime back to true.
        isCountingTime = false;
        waveTimeSpent = 0;
        UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/ randomInt);
		hasFailed = false;
		StartCoroutine(buildBox());
		currentId = 1 *randomInt;
		isBoxClearing =false;
		
    }

    protected override void SetScore()
    {
        // Truncates the shown time to hundredths, so 4.567 becomes 4.56.
        gameUtil.gameScore = waveTimeSpent / randomInt - ((waveTimeSpent / randomInt) % 0.01f);
		gameUtil.checkScoreHackForTimer1(gameUtil.gameScore, waveTimeSpent, randomInt, 2);
    }

    IEnumerator Failed()
    {
        FailGame();
        isPlaying = false;
        SetScore();

        yield return new WaitForSeconds(0.5f);
        dialogOut.gameObject.SetActive(true);
        StopAllCoroutines();
    }

	private void resetAllTween()
    {
        GameObject[] tween = GameObject.FindGameObjectsWithTag("tween");

        foreach (GameObject t in tween)
        {
            TweenPosition tPos = t.GetComponent<TweenPosition>();
            if (tPos != null)
            {

                tPos.Reset();

            }

            TweenRotation tRot = t.GetComponent<TweenRotation>();
            if (tRot != null)
            {
                tRot.Reset();
            }

            TweenTransform tTrans = t.GetComponent<TweenTransform>();
            if (tTrans != null)
            {
                tTrans.Reset();
            }

        }

    }

    private void stopAllTween()
    {
        GameObject[] tween = GameObject.FindGameObjectsWithTag("tween");

        foreach (GameObject t in tween)
        {
            TweenPosition tPos = t.GetComponent<TweenPosition>();
            if (tPos != null)
            {
                tPos.enabled = false;
            }

            TweenRotation tRot = t.GetComponent<TweenRotation>();
            if (tRot != null)
            {
                tRot.enabled = false;
            }

            TweenTransform tTrans = t.GetComponent<TweenTransform>();
            if (tTrans != null)
            {
                tTrans.enabled = false;
            }

        }

    }

    private void destroyClone()
    {
        // Removes every object tagged clone that is left from the previous round.
        GameObject[] clone = GameObject.FindGameObjectsWithTag("clone");
        foreach (GameObject c in clone)
        {
            Destroy(c);

        }

    }

    void ShuffleArray(int[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            int tmp = array[i];
            int r = Random.Range(i, array.Length);
            array[i] = array[r];
            array[r] = tmp;
			
        }
    }
}
