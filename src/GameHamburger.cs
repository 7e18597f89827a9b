/*
 * Runs a four-wave burger-stacking round: each wave draws a sample stack from a fixed pattern of
 * prefab indices and a base layer, and the player adds layers with three buttons mapped to indices
 * 2, 3 and 4. curBurgerLayer counts the placed layers and indexes the current pattern, so
 * checkWrong compares each pressed type with the next pattern entry. When the following entry is
 * 1, drawTopBurger caps the stack and the wave ends, and a mismatch fails the run at once. Placed
 * layers are removed through destroyClone between waves and on restart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameHamburger : GameBase
{
	private int wave;
	private int maxWaveCount = 4;
	private int[][] patterns;

	public GameObject[] burgerLayerPrefab = new GameObject[0];
	public Vector3[] burgerLayerScale = new Vector3[0];
	private float shiftPosY = 33;
	private int curBurgerLayer;
	private int defaultDepth = 3;

	private bool isCountingTime = false;
	private float totalTimeSpent = 0;
	private float waveTimeSpent = 0;
	private bool hasFailed = false;

	protected override void Start()
	{
		base.Start();
		
		// In every pattern, entry 0 is the base drawn by drawDefaultBurger and the final 1 marks
		// the top layer; only the entries in between are picked by buttons.
		patterns = new int[maxWaveCount][];
		patterns[0] = new int[]  {0, 3, 2, 4, 1};
		patterns[1] = new int[]  {0, 3, 2, 4, 2, 3, 1};
		patterns[2] = new int[]  {0, 4, 3, 2, 3, 2, 1};
		patterns[3] = new int[]  {0, 2, 4, 2, 4, 2, 4, 2, 4, 1};
		
		RestartGame();
	}

	void Update()
	{
		if (isCountingTime) {
			waveTimeSpent += Time.deltaTime;
			UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent);
		}

	}

	protected override void StartGame()
	{
		isCountingTime = true;
		isPlaying = true;
	}

	private void drawSimpleBurger()
	{
		// Builds the whole pattern under "GOHbgSample", each layer 33 units above the one before
		// it with a rising depth from 10. Type 1 gets one extra step, e.g. index 4 of pattern 0
		// sits at 33 + 132 = 165.
		GameObject[] burgerLayerInst = new GameObject[patterns[wave].Length];
		Vector3 pos = new Vector3(0f, 0f, 0f);

		for (int i=0; i<patterns[wave].Length; i++)
		{
			burgerLayerInst[i] = (GameObject)Instantiate(
				burgerLayerPrefab[patterns[wave][i]]);
			burgerLayerInst[i].GetComponent<UISprite>().depth = i+10;
			burgerLayerInst[i].transform.parent = GameObject.Find("GOHbgSample").transform;
			burgerLayerInst[i].transform.localScale = burgerLayerScale[patterns[wave][i]];
			// The parent's world position is used as the starting point and then assigned as the
			// local position.
			pos = burgerLayerInst[i].transform.parent.position;

			if (patterns[wave][i] != 1) {
				pos.y += shiftPosY * i;
			} else {
				pos.y += shiftPosY + ( shiftPosY* i);
			}
			burgerLayerInst[i].transform.localPosition = pos;
		}
	}

	private void drawDefaultBurger()
	{
		GameObject burgerLayerInst = (GameObject)Instantiate(
			burgerLayerPrefab[0]);
		burgerLayerInst.transform.parent = GameObject.Find("GOHbgDefaultPos").transform;
		burgerLayerInst.GetComponent<UISprite>().depth = defaultDepth;
		burgerLayerInst.transform.localScale = burgerLayerScale[0];
		burgerLayerInst.transform.localPosition = transform.parent.position;

	}

	private void drawTopBurger()
	{
		// Counted as one more layer, then raised one extra step above it so the top sits higher
		// than a normal layer.
		curBurgerLayer++;

		GameObject burgerLayerInst = (GameObject)Instantiate(
			burgerLayerPrefab[1]);
		burgerLayerInst.transform.parent = GameObject.Find("GOHbgDefaultPos").transform;
		burgerLayerInst.GetComponent<UISprite>().depth = defaultDepth + curBurgerLayer;
		burgerLayerInst.transform.localScale = burgerLayerScale[1];
		Vector3 pos = new Vector3(0f, 0f, 0f);
		pos = transform.parent.position;
		pos.y += shiftPosY + (shiftPosY * curBurgerLayer);

		TweenPosition.Begin(burgerLayerInst, 0.1f, pos);
		
	}

	private void addBurger(int type)
	{
		
		// Incremented before use, so the first added layer gets depth 4 and y offset 33, the
		// second depth 5 and offset 66.
		curBurgerLayer++;
		
		GameObject burgerLayerInst = (GameObject)Instantiate(
			burgerLayerPrefab[type]);
		burgerLayerInst.transform.parent = GameObject.Find("GOHbgDefaultPos").transform;
		burgerLayerInst.GetComponent<UISprite>().depth = defaultDepth + curBurgerLayer;
		burgerLayerInst.transform.localScale = burgerLayerScale[type];
		Vector3 pos = new Vector3(0f, 0f, 0f);
		pos = transform.parent.position;
		pos.y += shiftPosY * curBurgerLayer;
		
		TweenPosition.Begin(burgerLayerInst, 0.1f, pos);
		
	}
	
	void BtnRedClicked()
	{
		BtnClicked(2);
	}
	
	void BtnGreenClicked()
	{
		BtnClicked(3);
	}

	void BtnBlueClicked()
	{
		BtnClicked(4);
	}

	void BtnClicked (int type)
	{
		// Blocks input once the current entry is the top layer 1, which stops presses after a
		// finished wave. The timer and fail flags also block presses before start and after a
		// mistake.
		if (isCountingTime && !hasFailed && patterns[wave][curBurgerLayer] != 1) {
			addBurger(type);
			checkWrong(type);
		}
	}


	public override void BtnReplayClicked ()
	{
		base.BtnReplayClicked ();
		if (isPlaying) {
			RestartGame ();
		}
	}

	private void checkWrong(int type)
	{
		// Because addBurger already incremented curBurgerLayer, this reads the entry the new layer
		// should match. For pattern {0, 3, 2, 4, 1}, green then red then blue match entries 1, 2
		// and 3.
		if (patterns[wave][curBurgerLayer] == type)
		{
			checkWaveEnd(type);
		}
		else
		{
			SetInstantFailMessage("Choose the right food.");
			StartCoroutine(Failed());
			hasFailed = true;
			isCountingTime = false;
		}
	}

	private void checkWaveEnd(int type)
	{
		// Looks one entry ahead; after blue in the pattern above, entry 4 is 1, so the top is
		// drawn and the wave is over.
		if (patterns[wave][curBurgerLayer+1] == 1)
		{
			drawTopBurger();
			isCountingTime = false;
			totalTimeSpent += waveTimeSpent;
			if (wave < maxWaveCount - 1) {
				StartCoroutine(NewWave(false,false));
				isPlaying = false;
			} else {
				EndGame(true);
				isPlaying = false;
			}
		}

	}

	private IEnumerator Failed()
	{
		isPlaying = false;
		yield return new WaitForSeconds(0.5f);
		dialogOut.gameObject.SetActive(true);
	}

	public override void CleanGame()
	{
		destroyClone();
	}

	public override void RestartGame()
	{
		StopAllCoroutines();
		base.RestartGame();
		
		CleanGame();
		
		isPlaying = false;
		isCountingTime = false;
		wave = 0;
		curBurgerLayer = 0;
		totalTimeSpent = 0;
		waveTimeSpent = 0;
		hasFailed = false;
		UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent);
		
		drawSimpleBurger();
		drawDefaultBurger();
	}
	
	protected override int CalculateWaveScore()
	{
		int result = 0;
		// Unscaled seconds: under 1 s gives 1, under 2 s gives 2, anything slower gives 0.
		if (waveTimeSpent < 1f)
		{
			result = 1;
		}
		else if (waveTimeSpent < 2f)
		{
			result = 2;
		}
		
		return result;
	}
	
	protected override void NewWaveAfterShowingScore()
	{
		isPlaying = true;
		wave++;
		curBurgerLayer = 0;
		destroyClone();
		
		isCountingTime = true;
		waveTimeSpent = 0;
		hasFailed = false;
		
		drawSimpleBurger();
		drawDefaultBurger();

	}

	protected override void SetScore()
	{
		// Truncates the total to hundredths and multiplies by 100, e.g. 3.456 s gives 3.45 and a
		// score of 345.
		gameUtil.gameScore = (totalTimeSpent - (float)(totalTimeSpent % 0.01))*100;
	}

	private void destroyClone()
	{
		// Removes every object tagged "clone", whether it came from this wave's sample, the base
		// or the added layers.
		GameObject[] hbs = GameObject.FindGameObjectsWithTag("clone");

		foreach(Object obj in hbs) {
			Destroy(obj);
		}
	}
}
