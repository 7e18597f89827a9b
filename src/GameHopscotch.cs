/*
 * Runs a memory hopscotch round: a random path of single and double squares grows by one square
 * per wave, and the player must re-enter the whole path from the first square using two buttons.
 * RestartGame rolls the path and builds square 0, and StartGame opens the clock and input. Each
 * press goes through BtnClicked to checkbtn, which compares it with hopscotchList[currentGrid]. A
 * finished path hands off to NewWave, whose NewWaveAfterShowingScore callback raises wave and
 * builds the next square, and the last wave calls EndGame. The clock is one running total for the
 * whole round and becomes the score.
 */
using UnityEngine;
using System.Collections;

public class GameHopscotch : GameBase
{
	private int wave;

	/// <summary>
	/// Path length. hopscotchList is sized from it in Start, so changing it changes both the square
	/// count and the final wave index.
	/// </summary>
	private int maxWaveCount = 6;
	
	private bool isCountingTime;
	
	/// <summary>
	/// Reset only in RestartGame, so it accumulates over every wave of a round rather than timing a
	/// single wave.
	/// </summary>
	private float waveTimeSpent;
	
	private bool hasFailed;
	
	public GameObject Hopscotch;
	
	public GameObject[] gridPrefabs;

	private int currentGridImage;

	private int currentGrid;

	/// <summary>
	/// One entry per square: 1 means a single square, hit with the red button, and 2 a double
	/// square, hit with the blue button.
	/// </summary>
	private int[] hopscotchList;

	public GameObject character;

	public AudioClip audioFoot;
	
	public AudioClip audioFeet;

	public AudioClip audioWrong;

	private bool isEndGame;

	/// <summary>
	/// Local position for the next square. Its y grows by each square's height, and its x is
	/// returned to 0 after a double square.
	/// </summary>
	private Vector3 gridCursor = new Vector3 (0, 0, 0);

	private float flashTime = 0.3f;

	private float shakeTime = 0.01f;

	private float shiftShake = 0.3f;

	public GameObject UIObject;

	protected override void Start ()
	{
		base.Start();

		// Must exist before RestartGame, which fills it and builds the first square from it.
		hopscotchList = new int[maxWaveCount];
		
		RestartGame();
	}
	
	protected override void StartGame ()
	{
		isCountingTime = true;
		isPlaying = true;
	}
	
	void Update ()
	{
		if (isCountingTime)
		{
			waveTimeSpent += Time.deltaTime;
			
			UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent);
		}
	}

	void randomList()
	{
		for (int i = 0; i < hopscotchList.Length; i ++) 
		{
			// Random.Range with int arguments excludes the upper bound, so each entry is 1 or 2.
			hopscotchList[i] = Random.Range (1,3);
		}
	}

	/// <summary>
	/// Builds only the square for the current wave. Earlier squares stay in the scene until
	/// destroyClone runs, so the path grows by one square per call.
	/// </summary>
	void buildHopscotch()
	{
		Quaternion rotation = Quaternion.identity;
		rotation.eulerAngles = Vector3.zero;

		// Single squares are children of Hopscotch directly. Double squares share a parent, which
		// alone carries the "clone" tag so destroyClone removes both halves at once.
		switch (hopscotchList[wave]) 
		{
		case 1:
		//single
			{
			var hopscotch = (GameObject)Instantiate(gridPrefabs[currentGridImage]);
			
			hopscotch.transform.parent = Hopscotch.transform;
			hopscotch.transform.localRotation = rotation ;
			hopscotch.transform.localScale = gridPrefabs[currentGridImage].transform.localScale;

			// The cursor advances before positioning, so the first square sits one square height
			// above local zero.
			gridCursor.y += hopscotch.transform.localScale.y;

			hopscotch.transform.localPosition = gridCursor;
			// checkbtn finds the square by this "Grid" plus wave name through GameObject.Find, so
			// each wave must create exactly one object with that name.
			hopscotch.name = "Grid" + wave;
			hopscotch.tag = "clone";

			StartCoroutine(flashColor(hopscotch, wave));
			}
			break;
		case 2:
		//double 
			{
			GameObject parentObj = new GameObject();
			// The holder carries the "clone" tag, as a single square does, so destroyClone finds it.
			parentObj.tag = "clone";
			
			parentObj.transform.parent = Hopscotch.transform;
			parentObj.transform.localRotation = rotation ;
			parentObj.transform.localScale = new Vector3 (1, 1, 1);

			
			parentObj.name = "Grid" + wave;

			var hopscotch = (GameObject)Instantiate(gridPrefabs[currentGridImage]);
			
			hopscotch.transform.parent = Hopscotch.transform;
			hopscotch.transform.localRotation = rotation ;
			hopscotch.transform.localScale = gridPrefabs[currentGridImage].transform.localScale;

			gridCursor.y += hopscotch.transform.localScale.y ;
			parentObj.transform.localPosition = gridCursor;

			// The left half is shifted half a width left of the centre. The right half then moves
			// one full width right, ending half a width right of centre, so the two halves
			// straddle the holder's position.
			gridCursor.x -=  hopscotch.transform.localScale.x  * 0.5f ;
			
			hopscotch.transform.localPosition = gridCursor;
			hopscotch.transform.parent = parentObj.transform;
			// The second half takes the next prefab, so a double square uses two images. With
			// three prefabs, a double built at index 1 uses images 1 and 2, and the increment
			// below wraps the index to 0.
			if(currentGridImage < (gridPrefabs.Length-1))
				currentGridImage ++;
			else
				currentGridImage = 0;

			
			
			var hopscotch2 = (GameObject)Instantiate(gridPrefabs[currentGridImage]);
			
			hopscotch2.transform.parent = Hopscotch.transform;
			hopscotch2.transform.localRotation = rotation ;
			hopscotch2.transform.localScale = gridPrefabs[currentGridImage].transform.localScale;


			gridCursor.x += hopscotch2.transform.localScale.x ;
			hopscotch2.transform.localPosition = gridCursor;
			hopscotch2.transform.parent = parentObj.transform;
			
			StartCoroutine(flash2Color(hopscotch, hopscotch2, wave));

			gridCursor.x = 0;
			}
			break;
		}
		       

		if(currentGridImage < (gridPrefabs.Length-1))
						currentGridImage ++;
		else
			currentGridImage = 0;
	}

	
	/// <summary>
	/// Blinks green and white every flashTime seconds by restarting itself, but only while its
	/// square is the newest one. Once wave moves on or the game ends, it snaps the square to white
	/// and stops, so only the latest square blinks.
	/// </summary>
	protected virtual IEnumerator flashColor(GameObject Obj, int thisWave)
	{
		if(thisWave == wave && !isEndGame)
		{
			TweenColor.Begin(Obj, flashTime, Color.green);
			yield return new WaitForSeconds(flashTime);
			TweenColor.Begin(Obj, flashTime, Color.white);
			yield return new WaitForSeconds(flashTime);
			StartCoroutine(flashColor(Obj, thisWave ));  
		}
		else
		{
			TweenColor.Begin(Obj, 0, Color.white);
			yield return new WaitForSeconds(0);
		}
	}

	protected virtual IEnumerator flash2Color(GameObject Obj, GameObject Obj2, int thisWave)
	{
		if(thisWave == wave && !isEndGame)
		{
			TweenColor.Begin(Obj, flashTime, Color.green);
			TweenColor.Begin(Obj2, flashTime, Color.green);
			yield return new WaitForSeconds(flashTime);
			TweenColor.Begin(Obj, flashTime, Color.white);
			TweenColor.Begin(Obj2, flashTime, Color.white);
			yield return new WaitForSeconds(flashTime);
			StartCoroutine(flash2Color(Obj, Obj2, thisWave));  
		}
		else
		{
			TweenColor.Begin(Obj, 0, Color.white);
			TweenColor.Begin(Obj2, 0, Color.white);
			yield return new WaitForSeconds(0);
		}
	}

	/// <summary>
	/// num is 1 for a single step and 2 for a double. For a double square the character moves to
	/// the holder's position, the centre between the halves.
	/// </summary>
	void checkbtn(int num)
	{
		if(hopscotchList[currentGrid] == num)
		{
			TweenPosition tween = TweenPosition.Begin(character, 0.05f, GameObject.Find ("Grid" + currentGrid).transform.localPosition);
			tween.method = UITweener.Method.BounceOut;
			// Advanced only on a hit. The completion test below compares it with wave + 1, the
			// number of squares built so far.
			currentGrid ++;

			UISprite kaki = character.GetComponent<UISprite>();

			switch (num) 
			{
			case 1:
				kaki.spriteName = "btn_foot";
				// The width doubles for the two-feet sprite, while the height stays the same.
				character.transform.localScale = new Vector3 (72, 96.5f, 1);
				AudioUtil.GetInstance().PlaySoundEffect(audioFoot);
				break;
			case 2:
				kaki.spriteName = "btn_feet";
				character.transform.localScale = new Vector3 (144, 96.5f, 1);
				AudioUtil.GetInstance().PlaySoundEffect(audioFeet);
				break;
			}
			
			StartCoroutine(shakeOnce());
		}
		else
		{
			TweenPosition tween = TweenPosition.Begin(character, 0.1f, Vector3.zero);
			tween.method = UITweener.Method.BounceOut;

			AudioUtil.GetInstance().PlaySoundEffect(audioWrong);

			// A miss sends the player back to the start of the path while the clock keeps running,
			// so errors cost time rather than ending the round.
			currentGrid = 0;
		}

		if(currentGrid == wave + 1)
		{
			// wave runs from 0 to maxWaveCount - 1. With 6 squares, completing the path at wave 5
			// ends the game.
			if (wave < (maxWaveCount - 1))
			{
				// The clock and the buttons stop until NewWaveAfterShowingScore builds the next square.
				isCountingTime = false;
				StartCoroutine(NewWave(true));
				isPlaying = false;
			}
			else
			{
				// Ends the game
				isCountingTime = false;
				isEndGame = true;
				EndGame(true);
				isPlaying = false;
			}
		}
	}

	/// <summary>
	/// Tilts UIObject by -shiftShake degrees, back to 0, to +shiftShake and back to 0, each step
	/// over shakeTime, giving a short wobble after every correct hop.
	/// </summary>
	protected virtual IEnumerator shakeOnce()
	{
		Quaternion rotation = Quaternion.identity;
		rotation.eulerAngles = new Vector3(0, 0, shiftShake * -1);
		
		TweenRotation tween = TweenRotation.Begin(UIObject, shakeTime, rotation);
		tween.method = UITweener.Method.BounceIn;
		yield return new WaitForSeconds(shakeTime);

		rotation.eulerAngles = new Vector3(0, 0, 0);
		
		tween = TweenRotation.Begin(UIObject, shakeTime, rotation);
		tween.method = UITweener.Method.BounceIn;
		yield return new WaitForSeconds(shakeTime);

		rotation.eulerAngles = new Vector3(0, 0, shiftShake);
		
		tween = TweenRotation.Begin(UIObject, shakeTime, rotation);
		tween.method = UITweener.Method.BounceIn;
		yield return new WaitForSeconds(shakeTime);

		rotation.eulerAngles = new Vector3(0, 0, 0);
		tween = TweenRotation.Begin(UIObject, shakeTime, rotation);
		tween.method = UITweener.Method.BounceIn;
		yield return new WaitForSeconds(shakeTime);
	}

		
	void BtnRedClicked()
	{
		BtnClicked(1);
	}
	
	void BtnGreenClicked()
	{
	}
	
	void BtnBlueClicked()
	{
		BtnClicked(2);
	}
	
	void BtnClicked(int num)
	{

		// isCountingTime is off between a finished wave and the next build, while currentGrid
		// already equals the path length and the next square does not exist yet.
		if (isCountingTime && !hasFailed && currentGrid < hopscotchList.Length)
		{
			checkbtn (num);
		}
	}
	
	void BtnRedReleased()
	{
		BtnReleased(1);
	}
	
	void BtnGreenReleased()
	{
	}
	
	void BtnBlueReleased()
	{
		BtnReleased(2);
	}
	
	void BtnReleased(int num)
	{
		if (isCountingTime)
		{
		}
	}
	
	public override void BtnReplayClicked ()
	{
		base.BtnReplayClicked();
		
		if (isPlaying)
			RestartGame();


	}
	
	public override void RestartGame ()
	{
		// Stops the old flash loops and shakes before destroyClone removes the squares they tween.
		StopAllCoroutines ();
		base.RestartGame();
		isPlaying = false;
		isCountingTime = false;
		isEndGame = false;

		destroyClone ();
		
		waveTimeSpent = 0;
		wave = 0;

		currentGridImage = 0;
		currentGrid = 0;
		
		UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent);

		character.transform.localPosition = Vector3.zero;

		gridCursor = Vector3.zero;



		// Must come before buildHopscotch, which reads hopscotchList[wave] with wave already set
		// to 0.
		randomList ();

		buildHopscotch ();
	}


	
	protected override int CalculateWaveScore()
	{
		int score = 0;
		
		// The comparison uses the running total, so after the first wave these tiers are reached
		// only if the whole round so far has been that fast. A total of 3 seconds or more scores
		// 0.
		if (waveTimeSpent < 1)
		{
			score = 1;
		}
		else if (waveTimeSpent < 3)
		{
			score = 2;
		}
		
		return score;
	}
	
	protected override void NewWaveAfterShowingScore()
	{
		isPlaying = true;
		
		// wave is raised before the build so the new square gets the next index and name.
		wave ++;
		currentGrid = 0;
		
		isCountingTime = true;
		
		UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent);
		
		hasFailed = false;


		buildHopscotch ();
	

		// Returns the character to the origin after a 0.1 s pause, ready to replay the path from
		// the first square.
		StartCoroutine (resetPosition ());
	}

	protected virtual IEnumerator resetPosition()
	{
		yield return new WaitForSeconds(0.1f);
		TweenPosition tween = TweenPosition.Begin(character, 0.1f, Vector3.zero);
		tween.method = UITweener.Method.Linear;
	}
	

	protected override void SetScore ()
	{
		// Drops the digits below hundredths and scales the result to a count of hundredths: about
		// 12.347 s becomes 12.34 and then 1234. The modulo runs in double, so float rounding can
		// shift the last digit.
		float truncatedTime = (waveTimeSpent - (float)(waveTimeSpent%0.01));
		gameUtil.gameScore = (truncatedTime * 100);
	}


	void destroyClone()
	{
		// Both single squares and double-square holders carry the tag, and destroying a holder
		// also removes its halves, which are its children.
		GameObject[] clones = GameObject.FindGameObjectsWithTag ("clone");
		foreach(GameObject clone in clones)
		{
			Destroy (clone);
		}
	}
}
