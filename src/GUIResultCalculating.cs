/*
 * Hides the banner ad on start, waits 0.4 seconds, then asks GameUtil to load the result page.
 */
using UnityEngine;
using System.Collections;

public class GUIResultCalculating : MonoBehaviour {

    void Start () {
		StartCoroutine(GoNext());
        // ( Ads )
        AdsUtil.GetInstance().HideBannerAds();
    }
	
	IEnumerator GoNext () {
		yield return new WaitForSeconds (0.4f);
        GameUtil.GetInstance().LoadResultPage();
	}
}
