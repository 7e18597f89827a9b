/*
 * Plays the stage title intro: three localized name rows drop in one after another with sounds,
 * and then the screen hands off to the stage briefing page. OnEnable fills the labels from the
 * current level's GameData, picks a per-language target scale, and squashes each row to nearly
 * zero width before the AnimateTitile coroutine expands them. Escape, Backspace or the home button
 * return to stage selection.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class GUIStageName : MonoBehaviour {
	// helpers
	public GUIStageDescription guiStageDescription;
	private GameUtil gameUtil;
	
	// dynamic object
	public UILabel lblStage;
	public UILabel lblRow1;
	public UILabel lblRow2;
	public UILabel lblRow3;
	
	public GUIStageSelection guiStageSelection;
	
	// Audio Sample
	public AudioClip audioDropTitle1;
	public AudioClip audioDropTitle2;
	public AudioClip audioDropTitle3;
	
	// private variables
	private float vt3y; 
	
	
	// Use this for initialization
	void OnEnable () {
		gameUtil = GameUtil.GetInstance();
		Localization loc = Localization.instance;
		
		// get data for level and stage
		GameDataUtil gdu = GameDataUtil.GetInstance();
		
		// get data obj for current level
		GameData data = gdu.gameDataList[(int)gameUtil.gameLevel];
		
		if (data != null) {
			// set the title
			string a = data.name[0];
			string b = data.name[1];
			string c = data.name[2];
			
			lblRow1.text = a;
			lblRow2.text = b;
			lblRow3.text = c;
			
			// set the level indicator
			lblStage.text = loc.Get("GUIStageDescription_lbl_stage") + " " + (gameUtil.currentGameListIndex + 1);
			
		}
		
		// set the size of the dropping element to 0 first
		string cLanguage = loc.currentLanguage;
		// The Chinese locales use 100 and every other language uses 160, including EN-US and
		// unknown codes.
		switch (cLanguage)
		{
		case "EN-US":
			vt3y = 160f;
			break;
		case "ZH-HK":
			vt3y = 100f;
			break;
		case "ZH-CN":
			vt3y = 100f;
			break;
		default:
			vt3y = 160f;
			break;
		}
		// An x scale of 0.01 keeps each row nearly invisible until its tween widens it to vt3y.
		lblRow1.transform.localScale = new Vector3(0.01f, vt3y, lblRow1.transform.localScale.z);
		lblRow2.transform.localScale = new Vector3(0.01f, vt3y, lblRow2.transform.localScale.z);
		lblRow3.transform.localScale = new Vector3(0.01f, vt3y, lblRow3.transform.localScale.z);
		
		// start the dromp down animation
		StartCoroutine(AnimateTitile());
		
		
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Backspace)) {
			BtnHomeClicked();
		}
	}
	
	/// <summary>
	/// Timeline from activation: row 1 at 0.2 s, row 2 at 0.6 s, row 3 at 1.0 s, each expanding
	/// over 0.2 s with an elastic ease. The page switch to the description follows 1.5 s after row
	/// 3, about 2.5 s in.
	/// </summary>
	IEnumerator AnimateTitile () {
		yield return new WaitForSeconds(0.2f);

		AudioUtil au = AudioUtil.GetInstance();
		au.PlaySoundEffect(audioDropTitle1);
		lblRow1.gameObject.SetActive(true);
		TweenParms parms = new TweenParms()
			.Prop("localScale", new Vector3(vt3y, vt3y, lblRow1.transform.localScale.z))
			.Ease(EaseType.EaseInOutElastic);
		HOTween.To(lblRow1.transform, 0.2f, parms);
		
		yield return new WaitForSeconds(0.4f);
		
		au.PlaySoundEffect(audioDropTitle2);
		lblRow2.gameObject.SetActive(true);
		parms = new TweenParms()
			.Prop("localScale", new Vector3(vt3y, vt3y, lblRow2.transform.localScale.z))
			.Ease(EaseType.EaseInOutElastic);
		HOTween.To(lblRow2.transform, 0.2f, parms);
		
		yield return new WaitForSeconds(0.4f);
		
		au.PlaySoundEffect(audioDropTitle3);
		lblRow3.gameObject.SetActive(true);
		parms = new TweenParms()
			.Prop("localScale", new Vector3(vt3y, vt3y, lblRow3.transform.localScale.z))
			.Ease(EaseType.EaseInOutElastic);
		HOTween.To(lblRow3.transform, 0.2f, parms);
		
		yield return new WaitForSeconds(1.5f);
		
		GameUtil.GetInstance().GoToPage(gameObject, guiStageDescription.gameObject);		
	}
	
	void BtnHomeClicked () {
		AudioUtil.GetInstance().PlayButtonClickedSound();
		
		guiStageSelection.IsProductionList = true;
		gameUtil.GoToPage(gameObject, guiStageSelection.gameObject);
	}
}
