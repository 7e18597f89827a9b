/*
 * Runs a memory game in which a conveyor carries a random sequence of sushi past three buttons,
 * each bound to one sushi type, and the player must press each button as many times as its sushi
 * appeared. RestartGame and NewWaveAfterShowingScore reroll the button types and the sequence,
 * buildSushi spawns the sequence and then opens input, and BtnClicked checks presses against
 * ansAmount. An exact match leads to nextWave, while a press beyond a type's count ends the round
 * through showAns. Wave times are stored multiplied by randomInt; displays and scores divide it
 * out, and score thresholds are scaled to match.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class GameSushi : GameBase
{
	int wave = 0;
	int maxWaveCount = 7;
	bool isCountingTime = false;
	float totalTimeSpent = 0;
	float waveTimeSpent = 0;
	public GameObject ImgCross;
	public AudioClip audioFail;
	
	bool hasFailed = false;
	
	public UITexture ImgTranspost;
	Vector2 uvOffset = Vector2.zero;
	Vector2 uvAnimationRate;
    
    public GameObject[] ImgSushi;
    int currentSushi;
    
    public UISprite[] spriteBtn;
	public GameObject[] frameBtn;
	public UILabel[] lblBtn;
	Vector3[] oriScale;
    GameObject[] sushiThree;
    int[] sushiID;
    /// <summary>
    /// Entries are button slots 0 to 2, not prefab indices; sushiID maps each slot to a prefab. The
    /// array is sized by maxSushi, which also caps waveSushi.
    /// </summary>
    int[] sushiList;
    int[] btnClickAmount;
    int[] ansAmount;
    int maxSushi = 5, waveSushi = 2;
    
    float speedOfTransport;
    
    public bool isStartGame;
    
    public Transform[] sushiPos;

    int randomInt;
    
	protected override void Start ()
	{
		base.Start ();
        sushiThree = new GameObject[3];
        sushiID = new int [3];
        sushiList = new int [maxSushi];
        btnClickAmount = new int[3];
        ansAmount = new int[3];
        
		oriScale = new Vector3[3];
		for(int tempi=0;tempi<oriScale.Length;tempi++){
			oriScale[tempi] = spriteBtn[tempi].gameObject.transform.localScale;
		}
		RestartGame();
	}
	protected override void StartGame ()
	{
		isCountingTime = false;
		isPlaying = true;
		StartCoroutine(buildSushi());
        for(int tempi=0;tempi < spriteBtn.Length;tempi++){
			spriteBtn[tempi].gameObject.SetActive(true);
		}
	}
	
	void Update(){
		if(isCountingTime){
			// Time accumulates already multiplied by randomInt, so the shown value divides it
			// back, and the clamp holds the display at 99.9999 seconds. Example: with randomInt
			// 50, two seconds store 100 and show 2.
			waveTimeSpent+=Time.deltaTime*randomInt;
			UpdateTimer(lblTimer1,lblTimer2,waveTimeSpent/randomInt);
			if(waveTimeSpent>=99.9999f*randomInt){
				waveTimeSpent = 99.9999f*randomInt;
				UpdateTimer(lblTimer1,lblTimer2,waveTimeSpent/randomInt);
			}
		}
	}
	
	void LateUpdate ()
	{
		if(isPlaying){
			movingTransport();
		}
	}
	
	void movingTransport(){
        uvOffset += uvAnimationRate * Time.deltaTime;
        
        ImgTranspost.uvRect = new Rect(uvOffset.x, uvOffset.y, 1.0f, 1.0f);
	}
    
    protected virtual IEnumerator buildSushi()
    {
		// The prefab comes through two lookups: the sequence entry gives a button slot, and
		// sushiID turns that slot into an ImgSushi index. Each prefab needs a TweenPosition, whose
		// duration shrinks with speed, for example 1.36 seconds at speed 1 and about 1.05 at speed
		// 1.3.
		const float sushiWaitTime = 0.5f;
		
        //build sushi one by one
        GameObject newSushiObj =  Instantiate(
                                         ImgSushi[sushiID[sushiList[currentSushi]]]) as GameObject;
        newSushiObj.transform.parent = gameObject.transform;
        newSushiObj.transform.localScale = ImgSushi[sushiID[sushiList[currentSushi]]].transform.localScale;
        TweenPosition TweenP = newSushiObj.GetComponent<TweenPosition>();
        TweenP.duration = 1.36f/uvAnimationRate.x;
		
		yield return new WaitForSeconds(sushiWaitTime/uvAnimationRate.x);
		
        // Every sushi except the last starts a fresh coroutine for the next, so sushi appear every
        // 0.5 divided by speed seconds.
        if(currentSushi < waveSushi-1)
        {
            currentSushi++;
            StartCoroutine(buildSushi());
        }
        else
        {
			
			// With the earlier wait this adds up to the last sushi's tween duration, so input
			// opens only once it has stopped. Example: two sushi at speed 1 open input 0.5 + 1.36
			// seconds after the first spawn.
			yield return new WaitForSeconds(TweenP.duration-sushiWaitTime/uvAnimationRate.x);
			
			//show frame
            isStartGame = true;
            isCountingTime = true;
			for(int tempi=0;tempi < frameBtn.Length;tempi++){
				frameBtn[tempi].gameObject.SetActive(true);
				lblBtn[tempi].gameObject.SetActive(true);
			}
			
			yield return new WaitForSeconds(0f);
			//stop transport
			uvAnimationRate = new Vector2(0, 0);
        }
    
    }
    
    void resetSushi()
    {
        for(int i = 0; i < sushiThree.Length; i++)
        {
            // Rerolls until the three button types differ, which needs at least three prefabs in
            // ImgSushi or the loops cannot end. Each button shows its prefab's sprite name with
            // "-s" added.
            sushiID[i] = Random.Range(0,ImgSushi.Length);
            sushiThree[i] = ImgSushi[sushiID[i]];
            if(i == 1)
            {
                while(sushiThree[i] == sushiThree[i-1])
                {
                    sushiID[i] = Random.Range(0,ImgSushi.Length);
                    sushiThree[i] = ImgSushi[sushiID[i]];
                }
            }
            else if(i == 2)
            {
                while(sushiThree[i] == sushiThree[i-1] || sushiThree[i] == sushiThree[i-2])
                {
                    sushiID[i] = Random.Range(0,ImgSushi.Length);
                    sushiThree[i] = ImgSushi[sushiID[i]];
                }
            }
            UISprite sprite = sushiThree[i].GetComponent<UISprite>();
            spriteBtn[i].spriteName = sprite.spriteName+"-s";
        }
    }
    
    void randomSushiList()
    {
        for(int i = 0; i < waveSushi; i++)
        {
            // Counts how often each slot appears, relying on resetLabel having zeroed ansAmount
            // first, as both callers do.
            int randomID = Random.Range(0,sushiID.Length);
            sushiList[i] = randomID;
            ansAmount[randomID] ++;
            
        }
    }
    
    void resetLabel()
    {
        for(int i = 0; i < btnClickAmount.Length; i++)
        {
            btnClickAmount[i] = 0;
            lblBtn[i].text = "0";
            ansAmount[i] = 0; 
        }
    }
    
    bool isAnsRight ()
    {
        for(int i = 0; i < ansAmount.Length; i++)
        {
            if(btnClickAmount[i] != ansAmount[i])
            {
                return false;
            }
        }
        return true;
    }

	
	protected virtual IEnumerator nextWave(){
		yield return new WaitForSeconds(0.25f);
		
		
		totalTimeSpent+=waveTimeSpent;
	
		
		// wave starts at 0, so waves 0 to 5 move on and wave 6 ends the game: seven waves with
		// maxWaveCount at 7.
		if(wave<maxWaveCount-1){
			StartCoroutine(NewWave(false,false));
			isPlaying = false;
			isStartGame = false;
		}else{
			EndGame(false);
			isPlaying = false;
			isStartGame = false;
		}
	}
    
    protected virtual IEnumerator showAns()
    {
		StartCoroutine(showCross());
		
        for(int i = 0; i < waveSushi; i++)
		{
			
			// Lays the whole sequence out at the sushiPos points as the answer, so sushiPos needs
			// waveSushi entries; disabling the tween keeps each copy in place.
			GameObject newSushiAnsObj =  Instantiate(
                                         ImgSushi[sushiID[sushiList[i]]]) as GameObject;
			newSushiAnsObj.transform.parent = gameObject.transform;		
			
			newSushiAnsObj.transform.localScale = new Vector3(200,144,1);
			
			TweenPosition tweenP = newSushiAnsObj.GetComponent<TweenPosition>();
            tweenP.enabled = false;
			
			UISprite script = newSushiAnsObj.GetComponent<UISprite>();
			script.depth = 15-i;
			
			newSushiAnsObj.transform.localPosition = sushiPos[i].localPosition;
		}
		yield return new WaitForSeconds(1f);
		
		// Outside arcade mode a mistake fails the game with a message; in arcade mode it ends the
		// game through EndGame(true).
		if(!gameUtil.isArcadeMode){
			SetInstantFailMessage(Localization.instance.Get("lv_Sushi_fail"));
			StartCoroutine(Failed());
		}else{
			EndGame(true);
			isPlaying = false;
		}

    }
	
	protected virtual IEnumerator showCross(){
		AudioUtil.GetInstance().PlaySoundEffect(audioFail);
		ImgCross.SetActive(true);
		Vector3 oriScale = ImgCross.gameObject.transform.localScale;
		// The cross pops from 80 to 120 percent and settles at full size over two 0.1 second
		// tweens, the second delayed by the first.
		ImgCross.gameObject.transform.localScale = new Vector3(oriScale.x*0.8f,oriScale.y*0.8f,1);
		TweenParms parms = new TweenParms().Prop("localScale", new Vector3(oriScale.x*1.2f,oriScale.y*1.2f,1)).Ease(EaseType.EaseOutBack);
		
		HOTween.To (ImgCross.gameObject.transform, 0.1f, parms); 
		parms = new TweenParms().Prop("localScale", new Vector3(oriScale.x,oriScale.y,1)).Ease(EaseType.EaseOutBack).Delay(0.1f);
		HOTween.To (ImgCross.gameObject.transform, 0.1f, parms); 
		
		yield return new WaitForSeconds(0.5f);
		ImgCross.SetActive(false);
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
    
    
    void BtnClicked(int num)
    {
        if(isStartGame)
		{
			// Resetting to the stored scale first keeps rapid presses from compounding the 1.2
			// growth.
			spriteBtn[num].gameObject.transform.localScale = new Vector3(oriScale[num].x,oriScale[num].y,1);
			TweenParms parms = new TweenParms().Prop("localScale", new Vector3(oriScale[num].x*1.2f,oriScale[num].y*1.2f,1)).Ease(EaseType.EaseOutBack);
			
			HOTween.To (spriteBtn[num].gameObject.transform, 0.1f, parms); 
			parms = new TweenParms().Prop("localScale", new Vector3(oriScale[num].x,oriScale[num].y,1)).Ease(EaseType.EaseOutBack).Delay(0.1f);
			HOTween.To (spriteBtn[num].gameObject.transform, 0.1f, parms); 
             //counting click amount
            if(btnClickAmount[num]<ansAmount[num]){
				
				btnClickAmount[num]++;
				lblBtn[num].text = btnClickAmount[num].ToString();
                if(isAnsRight())
                {
                    isCountingTime = false;
                    StartCoroutine(nextWave());
                }
            }else{
				// One press past the expected count, including any press on a type absent from the
				// sequence, fails the wave. Example: with one red sushi, the second red press
				// lands here, and stopping all coroutines halts any pending spawn or wave change.
				btnClickAmount[num]++;
				lblBtn[num].text = btnClickAmount[num].ToString();
				hasFailed = true;
				isStartGame = false;
				isCountingTime = false;
				isPlaying = false;
				StopAllCoroutines();
                StartCoroutine(showAns());
            }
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
        if(isCountingTime)
        {
            
        }
    }
    
	public override void BtnReplayClicked(){
		if(isPlaying || dialogOut.gameObject.activeSelf){
			base.BtnReplayClicked();
		}
	}

	public override void RestartGame(){
		// Stopping coroutines first keeps a buildSushi from the previous round from spawning into
		// the reset state.
		StopAllCoroutines();
		base.RestartGame();
		destroyClone();
		// The integer Random.Range excludes its maximum, so the factor runs from 1 to 9998 and is
		// never zero, keeping every division valid.
		randomInt = Random.Range(1,9999);
		
		isPlaying = false;
		
		isCountingTime = false;
		hasFailed = false;
		totalTimeSpent = 0;
		waveTimeSpent = 0*randomInt;
		wave = 0*randomInt;
		UpdateTimer(lblTimer1,lblTimer2,waveTimeSpent/randomInt);

		waveSushi = 2;
		currentSushi = 0;
		
		
		uvOffset = Vector2.zero;
		speedOfTransport = 1;
		
		uvAnimationRate = new Vector2(speedOfTransport, 0);
		
        for(int i=0;i < frameBtn.Length;i++){
			frameBtn[i].gameObject.SetActive(false);
			lblBtn[i].gameObject.SetActive(false);
		}
        
        // Order matters: counts and labels are cleared, then button types chosen, then the
        // sequence counted into ansAmount.
        resetLabel();
        resetSushi();
        randomSushiList();

        isStartGame = false;
	}
	protected override int CalculateWaveScore ()
	{
		int nowScore =0;
		// Thresholds are scaled like the stored time: under one second scores 1, under three
		// scores 2, anything slower 0. Example: 2.5 seconds scores 2.
		if(waveTimeSpent<1f*randomInt){
			nowScore = 1;
		}else if(waveTimeSpent<3f*randomInt){
			nowScore = 2;
		}
		return nowScore;
	}
	protected override void NewWaveAfterShowingScore ()
	{
		isPlaying = true;
		wave++;
		isCountingTime = false;
		waveTimeSpent = 0*randomInt;
		UpdateTimer(lblTimer1,lblTimer2,waveTimeSpent/randomInt);
		
		hasFailed = false;
		
		
		// Wave n runs the conveyor at speed 1 + 0.3n, and the sequence grows by one sushi per wave
		// up to maxSushi: 2, 3, 4, 5, then 5.
		speedOfTransport += 0.3f;
		uvAnimationRate = new Vector2(speedOfTransport, 0);

        if(waveSushi < maxSushi)
        {
           waveSushi ++;
        }
		currentSushi = 0;
		for(int tempi=0;tempi < frameBtn.Length;tempi++){
			frameBtn[tempi].gameObject.SetActive(false);
			lblBtn[tempi].gameObject.SetActive(false);
		}
		
        resetLabel();
        resetSushi();
        randomSushiList();
        isStartGame = false;
        StartCoroutine(buildSushi());
	}
	protected override void SetScore ()
	{
		if(!hasFailed){
			// The score is the total unscaled time in seconds; a failed round scores 9999.
			gameUtil.gameScore = totalTimeSpent/randomInt;
			gameUtil.checkScoreHackForTimer1(gameUtil.gameScore,totalTimeSpent,randomInt,0);
		}else{
			gameUtil.gameScore = 9999f;
		}
	}
	IEnumerator Failed(){
		base.FailGame();
		isPlaying = false;
		SetScore();
		yield return new WaitForSeconds(0.5f);
		dialogOut.gameObject.SetActive(true);
	}
	void resetAllTween(){
		GameObject[] objects = GameObject.FindGameObjectsWithTag("tween");
		foreach (GameObject ob in objects)
		{
			TweenPosition tweenPos = ob.GetComponent<TweenPosition>();
			if(tweenPos){
				tweenPos.Reset();
			}
			TweenRotation tweenRot = ob.GetComponent<TweenRotation>();
			if(tweenRot){
				tweenRot.Reset();
			}
			TweenTransform tweenTrans = ob.GetComponent<TweenTransform>();
			if(tweenTrans){
				tweenTrans.Reset();
			}
		}
	}
	void stopAllTween(){
		GameObject[] objects = GameObject.FindGameObjectsWithTag("tween");
		foreach (GameObject ob in objects)
		{
			TweenPosition tweenPos = ob.GetComponent<TweenPosition>();
			if(tweenPos){
				tweenPos.enabled = false;
			}
			TweenRotation tweenRot = ob.GetComponent<TweenRotation>();
			if(tweenRot){
				tweenRot.enabled = false;
			}
			TweenTransform tweenTrans = ob.GetComponent<TweenTransform>();
			if(tweenTrans){
				tweenTrans.enabled = false;
			}
		}
	}
	void destroyClone(){
		GameObject[] objects = GameObject.FindGameObjectsWithTag("clone");
		foreach (GameObject ob in objects)
		{
			Destroy(ob);
		}
	}
}
