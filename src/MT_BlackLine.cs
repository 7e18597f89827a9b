/*
 * Acts as the hit zone of a three-lane tap game. The red, green and blue notes inside its trigger
 * are remembered per color. A press of the matching button scores and removes the note that is
 * present, or, if none is there, plays a miss sound and flashes a cross. Update reads the step
 * count from the GameMusic_Tap component on mainGameScriptTarget and sets both note speed and
 * button cooldown from it. Each button is locked for the cooldown by its own coroutine, and
 * restartGame clears the crosses, the locks and the cooldown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MT_BlackLine : MonoBehaviour
{
	public GameObject mainGameScriptTarget;

	/// <summary>
	/// The note of each color currently inside the trigger, or null; when several overlap, the
	/// field holds whichever reported last in OnTriggerStay.
	/// </summary>
	private GameObject currentRedObj = null;
	private GameObject currentGreenObj = null;
	private GameObject currentBlueObj = null;

	public AudioClip audioHitCorrectRed;
	public AudioClip audioHitCorrectGreen;
	public AudioClip audioHitCorrectBlue;
	public AudioClip audioHitWrong;

	private bool isRedBtnOn = true;
	private bool isGreenBtnOn = true;
	private bool isBlueBtnOn = true;
	/// <summary>
	/// Lock time after a press, set by Update from the step count.
	/// </summary>
	private float btnCooldownTime = 0.5f;

	public GameObject ImgCrossRed;
	public GameObject ImgCrossGreen;
	public GameObject ImgCrossBlue;
	
	private void Start()
	{
		TweenAlpha.Begin(ImgCrossRed, 0f, 0f);
		TweenAlpha.Begin(ImgCrossGreen, 0f, 0f);
		TweenAlpha.Begin(ImgCrossBlue, 0f, 0f);
	}
	
	private void Update()
	{
		GameMusic_Tap gmt = mainGameScriptTarget.GetComponent<GameMusic_Tap>();
		
		// Tiers by step: under 50 gives speed 0.2 and a 0.5 s cooldown, under 100 gives 0.15 and
		// 0.33 s, under 150 gives 0.1 and 0.25 s, and beyond that 0.08 and 0.15 s.
		if (gmt.getStep() < 50)
		{
			gmt.setMovingSpeed(0.2f);
			btnCooldownTime = 0.5f;
		}
		else if (gmt.getStep() < 100)
		{
			gmt.setMovingSpeed(0.15f);
			btnCooldownTime = 0.33f;
		}
		else if (gmt.getStep() < 150)
		{
			gmt.setMovingSpeed(0.1f);
			btnCooldownTime = 0.25f;
		}
		else
		{
			gmt.setMovingSpeed(0.08f);
			btnCooldownTime = 0.15f;
		}
	}
	
	private void OnTriggerStay(Collider other)
	{
		switch(other.gameObject.name)
		{
		case ("mt_red(Clone)"):
			currentRedObj = other.gameObject;
			break;
		case ("mt_green(Clone)"):
			currentGreenObj = other.gameObject;
			break;
		case ("mt_blue(Clone)"):
			currentBlueObj = other.gameObject;
			break;
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		// Because the field is cleared on exit, a press after the note has passed counts as a
		// miss.
		switch(other.gameObject.name)
		{
		case ("mt_red(Clone)"):
			currentRedObj = null;
			break;
		case ("mt_green(Clone)"):
			currentGreenObj = null;
			break;
		case ("mt_blue(Clone)"):
			currentBlueObj = null;
			break;
		}
	}
	
	private void BtnRedClicked()
	{
		if (isRedBtnOn)
		{
			// The lock starts before the hit check; the coroutine reads the cooldown length once,
			// when it begins.
			StartCoroutine(redClick());
			BtnClicked(0);
		}
	}
	
	private void BtnGreenClicked()
	{
		if (isGreenBtnOn)
		{
			StartCoroutine(greenClick());
			BtnClicked(1);
		}
	}
	
	private void BtnBlueClicked()
	{
		if (isBlueBtnOn)
		{
			StartCoroutine(blueClick());
			BtnClicked(2);
		}
	}
	
	private void BtnClicked(int num)
	{
		StartCoroutine(destroyObj(num));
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
		
	}
	
	private IEnumerator redClick()
	{
		isRedBtnOn = false;
		yield return new WaitForSeconds(btnCooldownTime);
		isRedBtnOn = true;
	}
	
	private IEnumerator greenClick()
	{
		isGreenBtnOn = false;
		yield return new WaitForSeconds(btnCooldownTime);
		isGreenBtnOn = true;
	}
	
	private IEnumerator blueClick()
	{
		isBlueBtnOn = false;
		yield return new WaitForSeconds(btnCooldownTime);
		isBlueBtnOn = true;
	}
	
	private IEnumerator destroyObj(int num)
	{
		switch (num)
		{
		case (0):
			if (currentRedObj != null)
			{
				// Reparenting keeps the world position, so calcScore's localPosition is the note's
				// offset from this line; the field is cleared before scoring so a second press
				// cannot score the same note.
				currentRedObj.transform.parent = transform;
				GameObject newRedObj = currentRedObj;
				currentRedObj = null;
				calcScore(newRedObj);
				TweenScale.Begin(newRedObj, 0.2f, new Vector3(0f, 0f, 1f));
				AudioSource.PlayClipAtPoint(audioHitCorrectRed, Vector3.zero);
				// The note shrinks over 0.2 s and is destroyed after 0.5 s.
				yield return new WaitForSeconds(0.5f);
				Destroy(newRedObj);
			}
			else
			{
				AudioSource.PlayClipAtPoint(audioHitWrong, Vector3.zero);
				// Shows the cross at once, then fades it out over the cooldown.
				TweenAlpha.Begin(ImgCrossRed, 0f, 1f);
				TweenAlpha.Begin(ImgCrossRed, btnCooldownTime, 0f);
			}
			break;
		case (1):
			if (currentGreenObj != null)
			{
				currentGreenObj.transform.parent = transform;
				GameObject newGreenObj = currentGreenObj;
				currentGreenObj = null;
				calcScore(newGreenObj);
				TweenScale.Begin(newGreenObj, 0.2f, new Vector3(0f, 0f, 1f));
				AudioSource.PlayClipAtPoint(audioHitCorrectGreen, Vector3.zero);
				yield return new WaitForSeconds(0.5f);
				Destroy(newGreenObj);
			}
			else
			{
				AudioSource.PlayClipAtPoint(audioHitWrong, Vector3.zero);
				TweenAlpha.Begin(ImgCrossGreen, 0f, 1f);
				TweenAlpha.Begin(ImgCrossGreen, btnCooldownTime, 0f);
			}
			break;
		case (2):
			if (currentBlueObj != null)
			{
				currentBlueObj.transform.parent = transform;
				GameObject newBlueObj = currentBlueObj;
				currentBlueObj = null;
				calcScore(newBlueObj);
				TweenScale.Begin(newBlueObj, 0.2f, new Vector3(0f, 0f, 1f));
				AudioSource.PlayClipAtPoint(audioHitCorrectBlue, Vector3.zero);
				yield return new WaitForSeconds(0.5f);
				Destroy(newBlueObj);
			}
			else
			{
				AudioSource.PlayClipAtPoint(audioHitWrong, Vector3.zero);
				TweenAlpha.Begin(ImgCrossBlue, 0f, 1f);
				TweenAlpha.Begin(ImgCrossBlue, btnCooldownTime, 0f);
			}
			break;
		}
	}
	
	private void calcScore(GameObject go)
	{
		GameMusic_Tap gmt = mainGameScriptTarget.GetComponent<GameMusic_Tap>();
		
		// The distance above or below the line sets the points: under 4 gives 100, under 6 gives
		// 80, under 8 gives 50, else 25; e.g. y = -5 gives 80.
		if (go.transform.localPosition.y > -4f && go.transform.localPosition.y < 4f)
		{
			gmt.totalScore(100);
		}
		else if (go.transform.localPosition.y > -6f && go.transform.localPosition.y < 6f)
		{
			gmt.totalScore(80);
		}
		else if (go.transform.localPosition.y > -8f && go.transform.localPosition.y < 8f)
		{
			gmt.totalScore(50);
		}
		else
		{
			gmt.totalScore(25);
		}
	}

	public void restartGame()
	{
		TweenAlpha.Begin(ImgCrossRed, 0f, 0f);
		TweenAlpha.Begin(ImgCrossGreen, 0f, 0f);
		TweenAlpha.Begin(ImgCrossBlue, 0f, 0f);
		isRedBtnOn = true;
		isGreenBtnOn = true;
		isBlueBtnOn = true;
		btnCooldownTime = 0.5f;
	}
}
