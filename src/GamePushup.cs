/*
 * Runs a timed push-up game in which the red and blue buttons must be pressed alternately, red
 * first. Each accepted press adds one to the count. Update runs an 8-second countdown that ends
 * the game once, and it highlights whichever button is expected next. RestartGame resets the
 * timer, count and sprite before play starts.
 */
using UnityEngine;

public class GamePushup : GameBase {

	bool isCountingTime = false;
	private bool isReadyPushup = true;

	float waveTimeSpent = 0;
	
	public AudioClip audioUp;
	
	public UILabel lblScore;
	
	public GameObject spritePushup;
	private float endGameTime = 8.0f;
	private bool isEnd;
	private float waveTimeLeft;
	
	public GameObject btnRedBackground;
	public GameObject btnBlueBackground;

	int numOfPushup;
	
	protected override void Start () {
		base.Start ();

		RestartGame ();
	}
	
	protected override void StartGame () {
		isCountingTime = true;
		isPlaying = true;
	}
	
	void Update() {
		
		if (isCountingTime) {
			
			waveTimeSpent += Time.deltaTime;
			waveTimeLeft = endGameTime - waveTimeSpent;
			
			// isEnd makes EndGame run only once. isCountingTime stays true afterwards, so later
			// frames just keep the timer pinned at zero.
			if(!isEnd)
			{
				UpdateTimer(lblTimer1, lblTimer2, waveTimeLeft);

				if(waveTimeSpent >= endGameTime)
				{
					isEnd = true;
					EndGame(true);
					isPlaying = false;
				}
			}else
			{
				waveTimeLeft = 0;
				UpdateTimer(lblTimer1, lblTimer2, waveTimeLeft);
			}
		}

		UISprite redBtnSprite = btnRedBackground.GetComponent<UISprite>();
		UISprite blueBtnSprite = btnBlueBackground.GetComponent<UISprite>();
	
		// The button that will be accepted next is drawn at full brightness, and the other is
		// dimmed to half grey.
		if(isReadyPushup)
		{
			blueBtnSprite.color = new Color(0.5f, 0.5f, 0.5f, 1);
			redBtnSprite.color = new Color(1f, 1f, 1f, 1);
		}else
		{
			redBtnSprite.color = new Color(0.5f, 0.5f, 0.5f, 1);
			blueBtnSprite.color = new Color(1f, 1f, 1f, 1);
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
	
	void BtnClicked(int num) {
		if (isCountingTime && !isEnd) {
		
			UISprite pushupSprite = spritePushup.GetComponent<UISprite>();

			switch(num)
			{
			// Red is accepted only while isReadyPushup is true, and blue only while it is false,
			// so repeated presses of the same button add nothing. A full down-and-up cycle counts
			// as two.
			case 0:
				if(isReadyPushup)
				{
					isReadyPushup = false;
					
					pushupSprite.spriteName = "pushup_pushup1";
					spritePushup.transform.localPosition = new Vector3(0, 20,0);
					
					numOfPushup += 1;
					
					lblScore.text = numOfPushup.ToString();	
					AudioUtil.GetInstance().PlaySoundEffect(audioUp);
				}
				break;
			case 2:
				if(!isReadyPushup)
				{
					isReadyPushup = true;
					
					pushupSprite.spriteName = "pushup_pushup2";
					spritePushup.transform.localPosition = new Vector3(0, 0,0);
					
					numOfPushup += 1;
					
					lblScore.text = numOfPushup.ToString();	
				}
				break;
				
			default:
				break;
			}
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
	/// The local restart runs only while a round is in progress.
	/// </summary>
	public override void BtnReplayClicked() {
		base.BtnReplayClicked();
		if(isPlaying)
			RestartGame();
	}
	
	public override void RestartGame () {

		StopAllCoroutines ();

		base.RestartGame ();
		isPlaying = false;
		isCountingTime = false;
		waveTimeSpent = 0;
		
		
		spritePushup.GetComponent<UISprite>().spriteName = "pushup_pushup1";
		isReadyPushup = true;
		
		numOfPushup = 0;

		isEnd = false;
		waveTimeLeft = endGameTime;
		UpdateTimer(lblTimer1, lblTimer2, waveTimeLeft);
		lblScore.text = "0";	
	}

	protected override void SetScore ()
	{
		gameUtil.gameScore = numOfPushup;
	}

}
