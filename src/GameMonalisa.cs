/*
 * Runs a rotate-and-confirm puzzle over a row of 15 pictures, each starting at a quarter-turn
 * angle taken from a shuffled list of types. RestartGame shuffles the types, builds the pictures
 * side by side and resets the timer. The red button turns the current picture a further 90 degrees
 * through rotatePic. The blue button accepts the picture only when it is upright and then slides
 * the row on through nextPic; in any other position it fails the round. Elapsed time is stored
 * multiplied by randomInt and divided back out before it is shown or scored.
 */
using UnityEngine;
using System;
using System.Collections;
using Holoville.HOTween;
using Facebook.Unity;


public class GameMonalisa : GameBase
{
	/// <summary>
	/// Counts confirmed pictures: nextPic adds one per picture, and Update shows the tutorial hand
	/// only while this is below 3.
	/// </summary>
	private int wave;
	private bool isCountingTime = false;
	/// <summary>
	/// Seconds multiplied by randomInt; every read divides by randomInt again, so the shown time
	/// does not depend on the factor.
	/// </summary>
	private float waveTimeSpent = 0;
	private bool hasFailed;
	public GameObject tutorial;
	public GameObject ImgHandClick;
	public Transform[] tutorialPos;
	bool isShowTur;

	public AudioClip audioRotate;
	public AudioClip audioDone;
	
	public GameObject prefab_pic_h;
	public GameObject prefab_pic_v;
	public GameObject[] prefab_pic;
	public GameObject graphicList;
	private TweenRotation[] tweenR;
	private TweenScale[] tweenS;
	private UISprite[] sprite;
	/// <summary>
	/// Picture i is placed at x = 330*i, and nextPic slides the list to x = -330*i to bring it into
	/// place.
	/// </summary>
	private float distanceOfPicPosX = 330;
	private int maxGraphics;
	/// <summary>
	/// Each slot's type times 90 gives its starting z angle, so type 4 (360 degrees) is the upright
	/// one.
	/// </summary>
	private int[] graphicType;
	private int currentPic;									
	private int currentType;
	/// <summary>
	/// Set while a confirmed picture hands over to the next one, so that blue presses in that gap
	/// are ignored.
	/// </summary>
	private bool isChangingPic;
	public float GraphicY = 0;

	public GameObject ImgLightOn;
	
	
	private int randomInt;

	protected override void Start()
	{
		base.Start();
		// Holds four each of types 1, 2 and 3 and three of type 4; RestartGame reorders these
		// values but never changes how many there are.
		graphicType = new int[] {1,1,1,1,2,2,2,2,3,3,3,3,4,4,4} ;
		maxGraphics = graphicType.Length;
		tweenR = new TweenRotation[maxGraphics];
		tweenS = new TweenScale[maxGraphics];
		sprite = new UISprite[maxGraphics];
		RestartGame();
	}
	
	protected override void StartGame()
	{
		isCountingTime = true;
		isPlaying = true;
	}

	
	void Update()
	{
		if (isCountingTime)
		{
			waveTimeSpent += Time.deltaTime * randomInt;
			UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent / randomInt);
			
			// Caps the shown time at 99.9999 seconds; the round itself keeps running.
			if (waveTimeSpent >= 99.9999f * randomInt)
			{
				waveTimeSpent = 99.9999f * randomInt;
				UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent / randomInt);
			}

			// The light is on only while the current picture is within 5 degrees of upright (angles
			// read 0 to 360, so just below upright reads above 355).
			if( tweenR[currentPic].gameObject.transform.eulerAngles.z < 5 || tweenR[currentPic].gameObject.transform.eulerAngles.z > 355)
			{
				ImgLightOn.SetActive(true);
			}
			else
			{
				ImgLightOn.SetActive(false);
			}
			
			// Once wave reaches 3, the else branch clears isShowTur, so the tutorial stays hidden
			// until RestartGame works the flag out again.
			if(isShowTur && wave < 3)
			{
				ImgHandClick.SetActive(true);
				turMove();
			}
			else
			{
				ImgHandClick.SetActive(false);
				isShowTur = false;
				tutorial.SetActive(isShowTur);
			}
		}
	}
	
	private void buildGraphic()
	{
		for (int i=0; i<graphicType.Length; i++)
		{
			// Picks a random prefab for each slot; the integer Range excludes its upper bound, so
			// every index drawn is valid.
			int ran = UnityEngine.Random.Range(0 , prefab_pic.Length);
			GameObject go = prefab_pic[ran];
			Quaternion rot;
			Vector3 fromRot; 
			// The start angle is 90 times the type, matching the from angle that rotatePic uses
			// later.
			switch (graphicType[i]) 
			{
			case 1:
				rot = Quaternion.Euler(new Vector3(0, 0, 90));
				fromRot = new Vector3(0, 0, 90);
				break;
			case 2:
				rot = Quaternion.Euler(new Vector3(0, 0, 180));
				fromRot = new Vector3(0, 0, 180);
				break;
			case 3:
				rot = Quaternion.Euler(new Vector3(0, 0, 270));
				fromRot = new Vector3(0, 0, 270);
				break;
			case 4:
				rot = Quaternion.Euler(new Vector3(0, 0, 360));
				fromRot = new Vector3(0, 0, 360);
				break;
			default:
				rot = Quaternion.Euler(new Vector3(0, 0, 90));
				fromRot = new Vector3(0, 0, 90);
				break;
			}
			Vector3 ori_Scale = new Vector3(prefab_pic[ran].transform.localScale.x,prefab_pic[ran].transform.localScale.y,1);
			// The enlarged size is three times the prefab scale; the current picture plays from
			// the original scale up to this.
			Vector3 to_Scale = new Vector3(prefab_pic[ran].transform.localScale.x*3,prefab_pic[ran].transform.localScale.y*3,1);
			GameObject goChild = Instantiate(go) as GameObject;
			goChild.name = "graphic-"+i;
			goChild.transform.parent = graphicList.transform;
			goChild.transform.localScale = go.transform.localScale;
			goChild.transform.localRotation = rot;
			goChild.transform.localPosition = new Vector3(distanceOfPicPosX*i,0,0);
			tweenR[i] = goChild.GetComponent<TweenRotation>();
			tweenR[i].from = fromRot;
			tweenS[i] = goChild.GetComponent<TweenScale>();
			tweenS[i].from = ori_Scale;
			tweenS[i].to = to_Scale;
			sprite[i] = goChild.GetComponent<UISprite>();
			// Every picture but the first starts dimmed; the first is current, so it is enlarged
			// and fully opaque at once.
			sprite[i].alpha = 0.5f;

			if (i == 0) 
			{
				tweenS[i].Reset();
				tweenS[i].enabled = true;
				sprite[i].alpha = 1f;
			}
		}
	}
	
	/// <summary>
	/// Turns the current picture from 90*(currentType-1) to 90*currentType degrees; for example, a
	/// type 3 that becomes 4 turns from 270 to 360, and a type 4 that wraps to 1 turns from 0 to
	/// 90. The tween is disabled and rewound to its start angle, one short wait passes, and then
	/// the target is set and the tween started.
	/// </summary>
	protected virtual IEnumerator rotatePic()
	{
		AudioUtil.GetInstance().PlaySoundEffect(audioRotate);
		tweenR[currentPic].enabled = false;
		tweenR[currentPic].from = new Vector3(0, 0, 90*currentType-90);
		tweenR[currentPic].Reset();
		yield return new WaitForSeconds(0.01f);
		tweenR[currentPic].to = new Vector3(0, 0, 90*currentType);
		tweenR[currentPic].enabled = true;

		yield return new WaitForSeconds(0.1f);
	}
	
	protected virtual IEnumerator nextPic()
	{
		wave++;
		isChangingPic = true;
		AudioUtil.GetInstance().PlaySoundEffect(audioDone);
		tweenR[currentPic].enabled = true;

		TweenPosition tweenP = graphicList.GetComponent<TweenPosition>();
		tweenP.enabled = false;
		tweenP.from = graphicList.transform.localPosition;
		tweenP.Reset();
		if (currentPic < maxGraphics-1)
		{
			
			Vector3 vt3s_from;
			Vector3 vt3s_to;
			switch (graphicType[currentPic]) 
			{
			case 1:
			case 2:
				vt3s_from = new Vector3(200, 300,1);
				vt3s_to = new Vector3(100,150,1);
				break;
			case 3:
			case 4:
				vt3s_from = new Vector3(300, 200,1);
				vt3s_to = new Vector3(150,100,1);
				break;
			default:
				vt3s_from = new Vector3(200, 300,1);
				vt3s_to = new Vector3(100,150,1);
				break;
			}
			// Swaps the ends of the scale tween so that the confirmed picture shrinks from its
			// enlarged size back to its original scale.
			vt3s_from = tweenS[currentPic].to;
			vt3s_to = tweenS[currentPic].from;
			tweenS[currentPic].from = vt3s_from;
			tweenS[currentPic].to = vt3s_to;
			tweenS[currentPic].Reset();
			tweenS[currentPic].enabled = true;
			sprite[currentPic].alpha = 0.5f;

			yield return new WaitForSeconds(0.1f);

			// Later pictures slide in faster: with currentPic 6 of 15, t = 0.4 and the duration is
			// 0.5 + (0.05 - 0.5) * 0.4 = 0.32 seconds.
			currentPic = (currentPic+1);
			tweenP.to = new Vector3(-1*distanceOfPicPosX*(currentPic),GraphicY,0);
			float t = (float)currentPic/maxGraphics;
			tweenP.duration = Mathf.Lerp(0.5f , 0.05f, t);
			tweenP.enabled = true;
			// currentType must follow the new picture, because BtnClicked and rotatePic act only
			// on it.
			currentType = graphicType[currentPic];
			isChangingPic = false;
			// Each rotation also gets quicker, going from 0.1 toward 0.03 seconds as t rises.
			tweenR[currentPic].duration = Mathf.Lerp(0.1f , 0.03f, t);
			tweenS[currentPic].Reset();
			tweenS[currentPic].enabled = true;
			sprite[currentPic].alpha = 1f;


			yield return new WaitForSeconds(0.1f);
		}
		else
		{
			// A blue press on the last picture, index 14, ends the game as a success.
			isCountingTime = false;
			EndGame(true);
			isPlaying = false;
		}
	}
	
	private void resetGraphicList()
	{
		TweenPosition tweenP = graphicList.GetComponent<TweenPosition>();
		tweenP.enabled = false;
		tweenP.from = new Vector3(0, GraphicY, 0);
		// Puts the row 525 units to the right and uses HOTween to slide it linearly to x = 0 over
		// 2 seconds.
		graphicList.transform.localPosition = new Vector3(525, GraphicY, 0);
		TweenParms tweenParams_position = new TweenParms().Prop("localPosition", new Vector3(0, graphicList.transform.localPosition.y, graphicList.transform.localPosition.z)).Ease(EaseType.Linear);
		HOTween.To(graphicList.transform, 2, tweenParams_position);
	}

	/// <summary>
	/// Puts the hand at the second tutorial position when the picture is upright, using the same
	/// 5-degree test as Update, and at the first position otherwise.
	/// </summary>
	private void turMove ()
	{
		if( tweenR[currentPic].gameObject.transform.eulerAngles.z < 5 || tweenR[currentPic].gameObject.transform.eulerAngles.z > 355)
		{
			ImgHandClick.transform.localPosition = new Vector3(tutorialPos[1].localPosition.x,tutorialPos[1].localPosition.y,tutorialPos[1].localPosition.z);
		}
		else
		{
			ImgHandClick.transform.localPosition = new Vector3(tutorialPos[0].localPosition.x,tutorialPos[0].localPosition.y,tutorialPos[0].localPosition.z);
		}
	}

	private void ShuffleArray(int[] array)
	{
		// Shuffles in place: each slot i swaps with a random slot from i to the end, which may be
		// itself.
		for (int i = 0; i < array.Length; i++)
		{
			int temp = array[i];
			int newArrayNum = UnityEngine.Random.Range( i, array.Length );
			array[i] = array[newArrayNum];
			array[newArrayNum] = temp;
		}
	}
	
	// redMasterColor button clicked
	private void BtnRedClicked()
	{
		BtnClicked(0);
	}
	// greenMasterColor button clicked
	private void BtnGreenClicked()
	{
		BtnClicked(1);
	}
	// blueMasterColor button clicked
	private void BtnBlueClicked()
	{
		BtnClicked(2);
	}
	/// <summary>
	/// Red steps the type 1→2→3→4→1 and starts a turn; green does nothing; blue confirms. Presses
	/// count only while the timer is running.
	/// </summary>
	private void BtnClicked(int num)
	{
		if(isCountingTime)
		{
			switch(num)
			{
			case 0: //redBtn
				if(currentType < 4)
				{
					currentType = currentType+1;
				}
				else
				{
					currentType = 1;
				}
				StartCoroutine(rotatePic());
				break;
			case 1: //greenBtn
				break;
			case 2: //blueBtn
				// Blue accepts only type 4 (upright). Any other type ends the round. A press while
				// the confirmed picture still makes way for the next one is not taken.
				if(isChangingPic)
				{
					break;
				}
				if(currentType == 4)
				{
					StartCoroutine(nextPic());
				}
				else
				{//fail
					isCountingTime = false;
					hasFailed = true;
					if(!gameUtil.isArcadeMode)
					{
						SetInstantFailMessage(Localization.instance.Get("lv_Monalisa_fail"));
						StartCoroutine(Failed());
					}
					else
					{
						EndGame(true);
						isPlaying = false;
					}
				}
				break;
			default:
				break;
			}
		}
	}
	
	private void BtnRedReleased()
	{
		BtnReleased(0);
	}
	private void BtnGreenReleased()
	{
		BtnReleased(1);
	}
	private void BtnBlueReleased()
	{
		BtnReleased(2);
	}
	private void BtnReleased(int num)
	{
		if (isCountingTime)
		{

		}
	}
	
	public override void BtnReplayClicked()
	{
		if (isPlaying || dialogOut.gameObject.activeSelf)
			base.BtnReplayClicked();
	}
	
	public override void RestartGame()
	{
		// Coroutines are stopped first, so that a rotatePic or nextPic still running cannot act on
		// the pictures rebuilt below.
		StopAllCoroutines();
		base.RestartGame();
		destroyClone();
		// Integer Range gives a factor from 1 to 9998, and the whole round is scaled by it.
		randomInt = UnityEngine.Random.Range(1,9999);
		isPlaying = false;
		isCountingTime = false;
		hasFailed = false;
		isChangingPic = false;

		waveTimeSpent = 0 * randomInt;
		wave = 0;
		UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent / randomInt);
		// Shuffling comes before currentType and buildGraphic, so the first type matches the
		// picture built in slot 0.
		ShuffleArray(graphicType);
		currentPic = 0;
		currentType = graphicType[currentPic];
		resetGraphicList();
		ImgLightOn.SetActive(false);

		buildGraphic ();
		ImgHandClick.SetActive(false);
		// The tutorial is shown only when this level's stored grade score is not above zero.
		if(gameUtil.GetGameUtilScoreAllGrade((int)gameUtil.gameLevel) > 0)
		{
			isShowTur = false;
		}
		else
		{
			isShowTur = true;
		}
		tutorial.SetActive(isShowTur);
	}

	
	protected override int CalculateWaveScore()
	{
		int nowWaveScore = 0;

		// The score is 1 under one second, 2 under three seconds, and 0 otherwise; each limit is
		// multiplied by the same factor as the time.
		if (waveTimeSpent < 1f * randomInt) 
			{ nowWaveScore = 1; }
		else if (waveTimeSpent < 3f * randomInt) 
			{ nowWaveScore = 2; }
		return nowWaveScore;
	}
	
	protected override void NewWaveAfterShowingScore()
	{
		isPlaying = true;
		wave++;
		isCountingTime = false;
		waveTimeSpent = 0 * randomInt;
		UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent / randomInt);
		hasFailed = false;
	}
	
	protected override void SetScore()
	{
		if(!hasFailed)
		{
			// Cuts the time down to hundredths, for example 12.3456 - 0.0056 = 12.34.
			gameUtil.gameScore = (waveTimeSpent / randomInt - (waveTimeSpent / randomInt % 0.01f));
			gameUtil.checkScoreHackForTimer1(gameUtil.gameScore , waveTimeSpent , randomInt , 2);
		}
		else
		{
			// A failed round is always recorded as 99.99.
			gameUtil.gameScore = 99.99f;
		}
	}
	
	private IEnumerator Failed ()
	{
		base.FailGame();
		isPlaying = false;
		SetScore();
		yield return new WaitForSeconds(0.5f);
		dialogOut.gameObject.SetActive (true);
		// Stops every coroutine on this component, including this one, once the dialog is shown.
		StopAllCoroutines();
	}

	/// <summary>
	/// Rewinds the position, rotation and transform tweens on every object tagged "tween";
	/// stopAllTween disables the same components instead.
	/// </summary>
	private void resetAllTween()
	{
		var gos = GameObject.FindGameObjectsWithTag("tween");
		foreach(var go in gos){
			var goTweenPosition = go.GetComponent<TweenPosition>();
			if(goTweenPosition) {
				goTweenPosition.Reset();
			}
			var goTweenRotation = go.GetComponent<TweenRotation>();
			if(goTweenRotation) {
				goTweenRotation.Reset();
			}
			var goTweenTransform = go.GetComponent<TweenTransform>();
			if(goTweenTransform) {
				goTweenTransform.Reset();
			}
		}
	}
	private void stopAllTween()
	{
		var gos = GameObject.FindGameObjectsWithTag("tween");
		foreach(var go in gos){
			var goTweenPosition = go.GetComponent<TweenPosition>();
			if(goTweenPosition) {
				goTweenPosition.enabled = false;
			}
			var goTweenRotation = go.GetComponent<TweenRotation>();
			if(goTweenRotation) {
				goTweenRotation.enabled = false;
			}
			var goTweenTransform = go.GetComponent<TweenTransform>();
			if(goTweenTransform) {
				goTweenTransform.enabled = false;
			}
		}
	}

	private void destroyClone()
	{
		// Destroys every object tagged "clone" in the scene; RestartGame runs this before it
		// builds a new row.
		var objs = GameObject.FindGameObjectsWithTag("clone");
		foreach(var obj in objs){
			Destroy(obj);
		}
	}
}
