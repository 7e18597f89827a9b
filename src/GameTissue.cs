/*
 * Runs a tissue-pulling minigame. A self-restarting coroutine samples the first touch every 0.01
 * s. When a drag lands on the drag-part object, it stores the pull as a fraction of screen height
 * in realDist. Each frame, Update passes realDist to movingLine, which scrolls the drag-part
 * texture and derives dragAmount, then lerps every tissue sprite's position and scale from
 * dragAmount. When dragAmount reaches 1, the timer stops, the drag part's position tween and
 * finish sound play, and EndGame(false) follows three seconds later. Elapsed time is stored
 * multiplied by randomInt, which RestartGame picks, and is divided back out wherever it is shown
 * or scored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GameTissue: GameBase
{
	private iPhoneToMouse iPhoneInput;
	public Camera mainCamera;
	private Ray ray;
	private RaycastHit raycastHit;
	
	public float maxTime = 8;
	private int wave;
	private bool isCountingTime;
	/// <summary>
	/// Elapsed seconds multiplied by randomInt; every read here divides by randomInt to recover
	/// seconds.
	/// </summary>
	private float waveTimeSpent;
	private bool  isEndGame = false;
	
	private Vector2 oldPosition = Vector2.zero; 
	private float dist;
	private float realDist;
	
	public GameObject ImgTissueTop;
	public GameObject ImgTissueBot;
	public GameObject ImgTissueBotAndTop;
	public GameObject ImgTissueLeft;
	public GameObject ImgTissueDragPart;
	
	/// <summary>
	/// Pull progress: 0 after a restart, and the round ends once it reaches 1; movingLine sets it
	/// to uvOffset.y / offsetYForFinish.
	/// </summary>
	private float dragAmount;
	private float amountForTopAndBot;
	public GameObject rightPos;
	public GameObject scalePos;
	
	/// <summary>
	/// Texture scroll speed in UV units per second; only y is ever nonzero.
	/// </summary>
	private Vector2 uvAnimationRate = new Vector2( 0, 0);
    private Vector2 uvOffset = Vector2.zero;
    public float speedOfSlide = 6;
	
	/// <summary>
	/// UV y offset at which dragAmount hits 1; with 100, an offset of 25 gives 0.25.
	/// </summary>
	public float offsetYForFinish = 100;
	
	/// <summary>
	/// Scale that the top-and-bottom and left sprites shrink to as dragAmount goes from 0 to 1.
	/// </summary>
	private float maxScaleSize = 0.34f;
	
	public AudioClip audioSlide;
	public AudioClip audioFinish;
	/// <summary>
	/// True while playSlideSound waits, so the slide clip starts at most once per 0.5 s.
	/// </summary>
	private bool isAudioSlidePlay;
	
	/// <summary>
	/// Drawn by Random.Range(1, 9999) with int arguments, so it lies in 1..9998; it is only set in
	/// RestartGame.
	/// </summary>
	private int randomInt;
	
	protected override void Start()
	{
		iPhoneInput = new iPhoneToMouse();
		base.Start ();
		// RestartGame picks randomInt and lays out the sprites before any round can start.
		RestartGame();
	}
	
	override protected void StartGame()
	{
		// Starts the timer and the touch loop; slide keeps restarting itself until
		// StopAllCoroutines in RestartGame.
		isCountingTime = true;
		isPlaying = true;
		StartCoroutine(slide());
	}
	
	void Update()
	{
		if(isCountingTime)
		{
			waveTimeSpent += Time.deltaTime*randomInt;
			UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/randomInt);
			// Caps the stored time so the shown value never passes 99.9999 s.
			if(waveTimeSpent >= 99.9999f*randomInt){
				waveTimeSpent = 99.9999f*randomInt;
				UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/randomInt);
			}
			// Below 1, keep scrolling; at 1, clamp, and use isEndGame so the end sequence starts
			// once.
			if(dragAmount < 1){
				movingLine();
			}
            else
            {
				dragAmount = 1;
                if (!isEndGame)
                {
					dropTissue();
                    isEndGame = true;
                    isCountingTime = false;
                    isPlaying = false;
					StartCoroutine(dropTissue());
                }
            }
			
			// Layout follows dragAmount; for example, 0.5 puts the top-and-bottom sprite at y
			// 114.5 with scale 0.67.
			ImgTissueBotAndTop.transform.localPosition = new Vector3(ImgTissueBotAndTop.transform.localPosition.x, Mathf.Lerp(116, 113, dragAmount), ImgTissueBotAndTop.transform.localPosition.z);
			ImgTissueBotAndTop.transform.localScale = new Vector3(Mathf.Lerp(1, maxScaleSize, dragAmount), Mathf.Lerp(1, maxScaleSize, dragAmount), ImgTissueBotAndTop.transform.localScale.z);
			
			ImgTissueLeft.transform.localScale = new Vector3(Mathf.Lerp(1, maxScaleSize, dragAmount), Mathf.Lerp(1, maxScaleSize, dragAmount), ImgTissueLeft.transform.localScale.z);
			ImgTissueDragPart.transform.localPosition = new Vector3(Mathf.Lerp(-64.5f, -118f, dragAmount), ImgTissueDragPart.transform.localPosition.y, ImgTissueDragPart.transform.localPosition.z);
			ImgTissueDragPart.transform.localScale = new Vector3(Mathf.Lerp(358, 395.5f, dragAmount), ImgTissueDragPart.transform.localScale.y, ImgTissueDragPart.transform.localScale.z);
			
			// scalePos copies rightPos's world position, and its local x is mapped so 442 gives 0
			// and 1300 gives 1; Mathf.Lerp clamps values outside that range to the end widths.
			scalePos.transform.position = rightPos.transform.position;
			amountForTopAndBot = (scalePos.transform.localPosition.x - 442)/858;
			
			// With amountForTopAndBot 0.5, the top width is 851 and the bottom width is 937.
			ImgTissueTop.transform.localScale = new Vector3(Mathf.Lerp(444, 1258, amountForTopAndBot), ImgTissueTop.transform.localScale.y, ImgTissueTop.transform.localScale.z);
			ImgTissueBot.transform.localScale = new Vector3(Mathf.Lerp(530, 1344, amountForTopAndBot), ImgTissueBot.transform.localScale.y, ImgTissueBot.transform.localScale.z);
		}
	}
	
	private IEnumerator playSlideSound(){
		if(!isAudioSlidePlay){
			// Flag set, clip played, then a 0.5 s wait before another start is allowed.
			AudioUtil.GetInstance().PlaySoundEffect(audioSlide);
			isAudioSlidePlay = true;
			yield return new WaitForSeconds(0.5f);
			isAudioSlidePlay = false;
		}
	}
	
	IEnumerator dropTissue()
	{
		TweenPosition tweenP = ImgTissueDragPart.GetComponent<TweenPosition>();
		// Starts the tween only if it is not already running; from.x and to.x are pinned to the
		// current x so the tween does not move the part sideways.
		if(!tweenP.enabled){
			tweenP.from.x = ImgTissueDragPart.transform.localPosition.x;
			tweenP.to.x = ImgTissueDragPart.transform.localPosition.x;
			tweenP.Reset();
			tweenP.enabled = true;
			
			AudioUtil.GetInstance().PlaySoundEffect(audioFinish);
		}
		// Leaves three seconds for the tween and sound before ending the game.
		yield return new WaitForSeconds(3);
		EndGame(false);
	}
	
	private void movingLine(){
		// Only a downward pull or rest (realDist <= 0) scrolls; a positive value skips the whole
		// update.
		if(realDist <= 0){
			// Rate is -realDist * 10 * speedOfSlide; realDist -0.2 with speed 6 gives 12 UV units
			// per second.
			uvAnimationRate = new Vector2(0, realDist * 10 * -1 * speedOfSlide);
			uvOffset += uvAnimationRate * Time.deltaTime;
			
			UITexture texture = ImgTissueDragPart.GetComponent<UITexture>();
			texture.uvRect = new Rect(uvOffset.x,uvOffset.y, 1, 1);
			
			// For example, a uvOffset.y of 50 with offsetYForFinish 100 gives dragAmount 0.5.
			dragAmount = uvOffset.y/ offsetYForFinish;
			
			// The slide sound plays only for pulls stronger than a tenth of the screen.
			if(realDist < -0.1f && !isAudioSlidePlay){
				StartCoroutine(playSlideSound());
			}
			
			// Decays the pull toward zero by 0.1 per second without overshooting, so one flick
			// keeps scrolling while it slows; -0.2 takes about 2 s to reach 0 without new samples.
			if(realDist < 0){
				if(realDist + 0.1f*Time.deltaTime < 0){
					realDist += 0.1f*Time.deltaTime;
				}
				else{
					realDist=0;
				}
			}
			else{
				realDist=0;
			}
		}
	}
	
	/// <summary>
	/// Reads touch y, waits 0.01 s, then compares. Only a touch in the Moved phase that hits the
	/// object named "ImgTissue_drag-part" counts. Dividing by Screen.height makes the pull a
	/// fraction of the screen.
	/// </summary>
	protected virtual IEnumerator slide() {
		// Records the touch y before the wait, so the later comparison measures movement over
		// about 0.01 s.
		if (isCountingTime && iPhoneInput.touchCount > 0) {
            var touch = iPhoneInput.GetTouch(0);
            oldPosition.y = touch.position.y;
        }

		
        yield return new WaitForSeconds(0.01f);
    
        // Handle screen touches.
        if (isCountingTime)
        {
            if (iPhoneInput.touchCount > 0)
            {
                if (iPhoneInput.GetTouch(0).phase == iPhoneTouchPhase.Moved )
                {
                    // construct a ray from the current touch coordinates
                    ray = mainCamera.ScreenPointToRay(iPhoneInput.GetTouch(0).position);
                    // Only colliders within 15 units along the ray count.
                    if (Physics.Raycast(ray, out raycastHit, 15) )
                    {
						GameObject objectHit = raycastHit.transform.gameObject;
                         if (objectHit.name == "ImgTissue_drag-part")
                        {
                            dist = iPhoneInput.GetTouch(0).position.y - oldPosition.y;
                            // On a 1080 px tall screen, a change of -54 px gives -0.05.
                            realDist = (dist / Screen.height);
							
							if (realDist <= 0){
								uvAnimationRate = new Vector2(0, realDist * 10 * -1 * speedOfSlide);
							}
                        }
                    }
                }
            }
			
            if (iPhoneInput.touchCount > 0)
            {
                if (iPhoneInput.GetTouch(0).phase == iPhoneTouchPhase.Ended )
                {
					
                }
			}
        }

        // recursive call
        StartCoroutine(slide());
    }
	
	
	
	//------------------------------------------------------------ BUTTON -----------------------------------
	
	void BtnRedClicked()
	{
		// Each color button forwards a fixed index: red 0, green 1, blue 2.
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
		if(isCountingTime){
			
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
		if(isCountingTime){
			
		}
	}
	//------------------------------------------------------------ END BUTTON -----------------------------------

  
	override public void BtnReplayClicked()
	{
	// Replay is honored only during play or while dialogOut is shown.
	if(isPlaying || dialogOut.gameObject.activeSelf)
		{
			base.BtnReplayClicked();
		}
	}
	override public void RestartGame()
	{
		// Stopping coroutines first ends the slide loop and any pending dropTissue, so a stale
		// EndGame cannot fire after the reset.
		StopAllCoroutines();
		base.RestartGame();
		isPlaying = false;
		isCountingTime = false;
		isEndGame = false;
		
		// A new multiplier is drawn on every restart; the stored time and the score thresholds all
		// scale with it.
		randomInt = Random.Range(1, 9999);
		
		waveTimeSpent = 0.0f*randomInt;
		wave = 0;
		UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/randomInt);

		dist = 0f;
		realDist = 0f;

		dragAmount = 0;
		amountForTopAndBot = 0;
		
		ImgTissueBotAndTop.transform.localPosition = new Vector3(ImgTissueBotAndTop.transform.localPosition.x, Mathf.Lerp(116, 113, dragAmount), ImgTissueBotAndTop.transform.localPosition.z);
		ImgTissueBotAndTop.transform.localScale = new Vector3(Mathf.Lerp(1, maxScaleSize, dragAmount), Mathf.Lerp(1, maxScaleSize, dragAmount), ImgTissueBotAndTop.transform.localScale.z);
		
		ImgTissueLeft.transform.localScale = new Vector3(Mathf.Lerp(1, maxScaleSize, dragAmount), Mathf.Lerp(1, maxScaleSize, dragAmount), ImgTissueLeft.transform.localScale.z);
		// dragAmount is 0 here, so only the start values -64.5 and 358 take effect.
		ImgTissueDragPart.transform.localPosition = new Vector3(Mathf.Lerp(-64.5f, -122.5f, dragAmount), ImgTissueDragPart.transform.localPosition.y, ImgTissueDragPart.transform.localPosition.z);
		ImgTissueDragPart.transform.localScale = new Vector3(Mathf.Lerp(358, 400, dragAmount), ImgTissueDragPart.transform.localScale.y, ImgTissueDragPart.transform.localScale.z);
		
		scalePos.transform.position = rightPos.transform.position;
		amountForTopAndBot = (scalePos.transform.localPosition.x - 442)/858;
		
		ImgTissueTop.transform.localScale = new Vector3(Mathf.Lerp(444, 1258, amountForTopAndBot), ImgTissueTop.transform.localScale.y, ImgTissueTop.transform.localScale.z);
		ImgTissueBot.transform.localScale = new Vector3(Mathf.Lerp(530, 1344, amountForTopAndBot), ImgTissueBot.transform.localScale.y, ImgTissueBot.transform.localScale.z);
		
		uvAnimationRate = Vector2.zero;
        uvOffset = Vector2.zero;
		UITexture texture = ImgTissueDragPart.GetComponent<UITexture>();
        // Clears the scroll state so dragAmount restarts from 0.
        texture.material.SetTextureOffset("_MainTex", uvOffset);
	}

	protected override int CalculateWaveScore()
	{
		int waveScore = 0;
		
		// Thresholds scale with randomInt: under 8 s scores 1, under 14 s scores 2, otherwise 0.
		// With randomInt 100, 5 s is stored as 500, which is below 800 and scores 1.
		if(waveTimeSpent < 8*randomInt)
		{
			waveScore = 1;
		}
		else if(waveTimeSpent < 14*randomInt)
		{
			waveScore = 2;
		}
		return waveScore;
	}
	
	protected override void NewWaveAfterShowingScore()
	{
		// Marks play active but leaves the timer stopped until StartGame runs.
		isPlaying = true;
		wave++;
		isCountingTime = false;
		waveTimeSpent = 0.0f*randomInt;
		UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/randomInt);
	}
	
	protected override void SetScore()
	{
		// Truncates the seconds to two decimals, so 12.3456 becomes about 12.34.
		gameUtil.gameScore = waveTimeSpent/randomInt - (waveTimeSpent/randomInt)%0.01f;
		gameUtil.checkScoreHackForTimer1(gameUtil.gameScore, waveTimeSpent, randomInt, 2);
	}
	

	

	private IEnumerator Failed()
	{
		// Stops play and records the score, then shows dialogOut after half a second.
		isPlaying = false;
		SetScore();
		yield return new WaitForSeconds(0.5f);
		dialogOut.gameObject.SetActive(true);
	}

	private void resetAllTween()
	{
		// Resets every TweenPosition, TweenRotation and TweenTransform found on objects tagged
		// "tween"; objects without a given type are skipped.
		GameObject[] tweenObject = GameObject.FindGameObjectsWithTag("tween");
		foreach(GameObject g in tweenObject){
			
			TweenPosition tween = g.GetComponent<TweenPosition>();
			if(tween){
				tween.Reset();
			}
			
			TweenRotation tweenR = g.GetComponent<TweenRotation>();
			if(tweenR){
				tweenR.Reset();
			}
			
			TweenTransform tweenT = g.GetComponent<TweenTransform>();
			if(tweenT){
				tweenT.Reset();
			}
		}
	}
	
	private void stopAllTween(){
		// Disables those same three tween types on every object tagged "tween".
		GameObject[] tweenObject = GameObject.FindGameObjectsWithTag("tween");
		foreach(GameObject g in tweenObject){
			TweenPosition tween = g.GetComponent<TweenPosition>();
			if(tween){
				tween.enabled = false;
			}
			
			TweenRotation tweenR = g.GetComponent<TweenRotation>();
			if(tweenR){
				tweenR.enabled = false;
			}
			
			TweenTransform tweenT = g.GetComponent<TweenTransform>();
			if(tweenT){
				tweenT.enabled = false;
			}
		}
	}
}
