/*
 * Runs a timed tissue-pulling round. A 0.01 s touch loop turns a drag on the object named
 * "ImgTissue" into realDist, a fraction of screen width. Each frame, movingLine scrolls ImgLine's
 * material offset from that value while the timer counts down from maxTime. Crossing offsets 50
 * and 100 swaps the tissue textures to their next stage. When time runs out the round ends with
 * EndGame(true), and SetScore uses the scrolled distance as the score.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GameTissue_backup: GameBase
{
	private iPhoneToMouse iPhoneInput;
	public Camera mainCamera;
	private Ray ray;
	private RaycastHit raycastHit;
	
	public float maxTime = 8;
	private int wave;
	private bool isCountingTime;
	private float waveTimeSpent;
	private bool  isEndGame = false;
	
	private Vector2 oldPosition = Vector2.zero; 
	public UITexture ImgLine;
	private float dist;
	private float realDist;
	
	public UITexture ImgTissueBG;
	public UITexture ImgTissue;

	/// <summary>
	/// Both arrays are indexed 0 at restart, 1 for offsets between 50 and 100, and 2 above 100, so
	/// each needs at least three entries.
	/// </summary>
	public Texture[] textureTissueBG;
	public Texture[] textureTissue;
	
	
	private Vector2 uvAnimationRate = new Vector2( 0, 0);
	private Vector2 uvOffset = Vector2.zero;
	public float speedOfSlide = 6;
	
	protected override void Start()
	{
		iPhoneInput = new iPhoneToMouse();
		base.Start ();
		RestartGame();
	}
	
	override protected void StartGame()
	{
		isCountingTime = true;
		isPlaying = true;
		StartCoroutine(slide());
	}
	
	void Update()
	{
		if(isCountingTime)
		{
			// Stores plain seconds with no multiplier. The round ends when the countdown from
			// maxTime reaches zero.
			waveTimeSpent += Time.deltaTime;
			if(waveTimeSpent < maxTime)
			{
				UpdateTimer(lblTimer1, lblTimer2, (maxTime-waveTimeSpent));
				movingLine();
				// An offset of exactly 50 or 100 matches neither range, so the textures stay as
				// they are.
				if((ImgLine.material.GetTextureOffset("_MainTex").y > 50) && (ImgLine.material.GetTextureOffset("_MainTex").y < 100)){
					ImgTissueBG.mainTexture = textureTissueBG[1];
					ImgTissue.mainTexture = textureTissue[1];
				}
				
				if(ImgLine.material.GetTextureOffset("_MainTex").y > 100){
					ImgTissueBG.mainTexture = textureTissueBG[2];
					ImgTissue.mainTexture = textureTissue[2];
				}
			}
            else
            {
                UpdateTimer(lblTimer1, lblTimer2, 0);
                // isEndGame keeps EndGame to a single call; clearing uvAnimationRate halts
                // scrolling.
                if(!isEndGame)
                {
					uvAnimationRate = Vector2.zero;
                    isEndGame = true;
                    isCountingTime = false;
                    isPlaying = false;
                    EndGame(true);
                }
            }
		}
	}
	
	private void movingLine(){
		// The offset moves at the rate computed on the previous frame; realDist then decays by 0.4
		// per second and the rate is recomputed from it.
		uvOffset += uvAnimationRate * Time.deltaTime;
        ImgLine.material.SetTextureOffset("_MainTex",uvOffset);
		
		if(realDist < 0){
			realDist += 0.4f*Time.deltaTime;
		}
		else{
			// Any positive pull is dropped at once, so upward drags never scroll.
			realDist=0;
		}
		// realDist -0.2 with speed 6 gives 12 units per second, and that pull decays to 0 in 0.5
		// s.
		uvAnimationRate = new Vector2(0, realDist * 10 * -1 * speedOfSlide);
	}
	
	protected virtual IEnumerator slide() {
		// Records touch y, then waits 0.01 s so the comparison measures movement over that
		// interval.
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
                    if (Physics.Raycast(ray, out raycastHit, 15) )
                    {
						GameObject objectHit = raycastHit.transform.gameObject;
                        if (objectHit.name == "ImgTissue")
                        {
                            dist = iPhoneInput.GetTouch(0).position.y - oldPosition.y;
                            // On a 720 px wide screen, a change of -36 px gives -0.05.
                            realDist = (dist / Screen.width);
							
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
		// Replay is honored only during play or while dialogOut is shown, and the board is then
		// reset.
		if(isPlaying || dialogOut.gameObject.activeSelf)
		{
			base.BtnReplayClicked();
			RestartGame();
		}
	}
	override public void RestartGame()
	{
		// Stopping coroutines first ends the slide loop before any state is cleared.
		StopAllCoroutines();
		base.RestartGame();
		isPlaying = false;
		isCountingTime = false;
		isEndGame = false;
		waveTimeSpent = 0.0f;
		wave = 0;
		// The countdown shows the full maxTime until play starts.
		UpdateTimer(lblTimer1, lblTimer2, maxTime);

		dist = 0f;
		realDist = 0f;
		
		// Both textures return to their first stage.
		ImgTissueBG.mainTexture = textureTissueBG[0];
		ImgTissue.mainTexture = textureTissue[0];
		
		uvAnimationRate = Vector2.zero;
        uvOffset = Vector2.zero;
        ImgLine.material.SetTextureOffset("_MainTex", uvOffset);
	}

	protected override int CalculateWaveScore()
	{
		int score = 0;
		
		// Plain seconds: under 1 scores 1, under 3 scores 2, otherwise 0.
		if(waveTimeSpent < 1)
		{
			score = 1;
		}
		else if(waveTimeSpent < 3)
		{
			score = 2;
		}
		return score;
	}
	
	protected override void NewWaveAfterShowingScore()
	{
		isPlaying = true;
		wave++;
		isCountingTime = false;
		waveTimeSpent = 0.0f;
		// Shows 0 elapsed, while RestartGame shows maxTime.
		UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent);
	}
	
	protected override void SetScore()
	{
		// The score is ten times the scroll offset with the fraction dropped; an offset of 12.345
		// gives 123.
		gameUtil.gameScore = ImgLine.material.GetTextureOffset("_MainTex").y * 10;
		gameUtil.gameScore = gameUtil.gameScore - (gameUtil.gameScore%1);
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
		// Resets each of the three tween types on every object tagged "tween"; missing components
		// are skipped.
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
		// Disables those tweens instead of resetting them.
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
