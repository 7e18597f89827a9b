/*
 * Runs a cake-throwing game: tapping button 0 builds launch power, holding button 1 swings the
 * angle away from vertical, and releasing it hands power and angle to TC_Cake to launch the cake.
 * The timer starts in StartGame, and RestartGame clears power, angle and timing.
 */
using UnityEngine;
using System.Collections;
public class GameThrowCake : GameBase
{
    int wave = 0;
	int maxWaveCount = 4;
	bool isCountingTime = false;
	float totalTimeSpent = 0;
	float waveTimeSpent = 0;
	
	bool hasFailed = false;
    
    public TC_Cake cakeScript;
	public bool isThrowLeft = true;
    float speed=0, angle;
    bool pressingAngle;
    protected override void Start ()
	{
		base.Start ();
        RestartGame();
	}
	protected override void StartGame ()
	{
		isCountingTime = true;
		isPlaying = true;
	}
	
	void Update(){
		if(isCountingTime){
			waveTimeSpent+=Time.deltaTime;
			UpdateTimer(lblTimer1,lblTimer2,waveTimeSpent);
            if(isThrowLeft){
                // While held, the angle moves 0.2 degrees per frame toward -80 when throwing left
                // and +80 otherwise, so the swing rate follows the frame rate.
                if(pressingAngle && angle > -80){
                    angle-=0.2f;
                }
            }else{
                if(pressingAngle && angle < 80){
                    angle+=0.2f;
                }
            }
		}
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
        if(isCountingTime){
            switch(num){
            case 0:{//power up
                // Each tap adds 5 up to 300, so 60 taps reach full power; button 2 has no case.
                if(speed<300){
                    speed+=5;
                }
                break;
            }
            case 1:{//angle
                    pressingAngle=true;
                    break;
                }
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
        if(isCountingTime){
            switch(num){
            case 0:{//power up
                    break;
                }
            case 1:{//angle
                    // Physics.gravity is global, so lowering it affects every rigidbody in the
                    // scene. Power and angle are not cleared after a throw, so a later release
                    // repeats them.
                    Physics.gravity = new Vector3(0, -2.0f, 0);
                    pressingAngle = false;
                    cakeScript.force = speed;
                    cakeScript.angle = angle;
                    cakeScript.shoot();
                    
                    
                    break;
                }
            }
        }
    }
    
	public override void BtnReplayClicked(){
		if(isPlaying || dialogOut.gameObject.activeSelf){
			base.BtnReplayClicked();
			// After the base replay handling, this game's own power, angle and timer are reset as
			// well.
			RestartGame();
		}
	}
	public override void RestartGame(){
		StopAllCoroutines();
		base.RestartGame();
		destroyClone();
		
		isPlaying = false;
		
		isCountingTime = false;
		totalTimeSpent = 0;
		waveTimeSpent = 0;
		wave = 0;
		UpdateTimer(lblTimer1,lblTimer2,waveTimeSpent);
        
        speed=0;
        angle = 0;
        pressingAngle=false;
	}
	protected override int CalculateWaveScore ()
	{
		int nowScore =0;
		// Under one second scores 1, under three scores 2, otherwise 0.
		if(waveTimeSpent<1f){
			nowScore = 1;
		}else if(waveTimeSpent<3f){
			nowScore = 2;
		}
		return nowScore;
	}
	protected override void NewWaveAfterShowingScore ()
	{
		isPlaying = true;
		wave++;
		isCountingTime = false;
		waveTimeSpent = 0;
		UpdateTimer(lblTimer1,lblTimer2,waveTimeSpent);
		
		hasFailed = false;
	}
	protected override void SetScore ()
	{
		   // Drops everything below a hundredth of a second and counts in hundredths, so 12.345
		   // seconds becomes about 1234.
		   gameUtil.gameScore = (totalTimeSpent-(float)(totalTimeSpent%0.01))*100;
	}
	IEnumerator Failed(){
		base.FailGame();
		isPlaying = false;
		SetScore();
		yield return new WaitForSeconds(0.5f);
		dialogOut.gameObject.SetActive(true);
		StopAllCoroutines();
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
	void ShuffleArray(int[] array)
	{
		for (int i = 0; i < array.Length; i++)
		{
			int temp = array[i];
			// Swaps each position with a random one at or after it; the integer Random.Range
			// excludes its maximum, so the index stays inside the array.
			int randomIndex = Random.Range(i, array.Length);
			array[i] = array[randomIndex];
			array[randomIndex] = temp;
		}
	}
}
