/*
 * Each time the object is enabled, gives the label the font that matches the current localization
 * language, then optionally makes the label pixel-perfect.
 */
using UnityEngine;

public class LocaliFont : MonoBehaviour
{	
	public UIFont EN;
	public UIFont ZH_HK;
	public UIFont ZH_CN;
	
	public bool isMakePixelPerfect = true;
	

	// Use this for initialization
	void Start () {}
	
	void OnEnable() {
		UILabel label = gameObject.GetComponent<UILabel>();
		Localization localization = Localization.instance;
		string currentLanguage = localization.currentLanguage;
		
		switch (currentLanguage) {
		case "EN-US":
			label.font = EN;
			break;
		case "ZH-HK":
			label.font = ZH_HK;
			break;
		case "ZH-CN":
			label.font = ZH_CN;
			break;
		// Any language other than the three known codes falls back to the English font.
		default:
			label.font = EN;
			break;
		}
		if (isMakePixelPerfect) {
			label.MakePixelPerfect ();
		}
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
