/*
 * Runs a card-matching round. Sixteen cards are laid out at the cardPos anchors with shuffled face
 * ids that come in pairs. The player taps two face-down cards; matching pairs are removed with a
 * particle effect and mismatches flip back. Update advances the scaled timer and turns touch
 * raycasts into flips, handing the second pick to the checkAns coroutine, which chooses clearCard
 * or reFlip. The flags canFlip and flippingCard, plus the two remembered card scripts, are shared
 * by these coroutines and block input while a pair is judged. RestartGame must run before
 * StartGame: it shuffles the ids, picks a new randomInt and resets state, and StartGame then
 * builds the cards.
 */
using UnityEngine;
using System.Collections;

public class GameNeurasthenia : GameBase {

	private int maxWaveCount = 4;

	/// <summary>
	/// Input adapter read in Update through touchCount and GetTouch; it is created in Start before
	/// base.Start runs.
	/// </summary>
	private iPhoneToMouse iPhoneInput;
	public Camera mainCamera;
	Ray ray;
	RaycastHit raycastHit;

	private int wave;
	private bool isCountingTime;
	private float totalTimeSpent;
	/// <summary>
	/// Timer values are stored multiplied by randomInt; every read for display, scoring or
	/// comparison divides by it or scales its threshold by the same factor.
	/// </summary>
	private float waveTimeSpent;

	private bool hasFailed;

	public GameObject perfabCard;
	public GameObject[] cardPos;
	public GameObject perfabParticle;

	/// <summary>
	/// The first and second card picked in the current attempt; checkAns, clearCard and reFlip all
	/// act on these two.
	/// </summary>
	private NU_card tmpCard1Script = null;
	private NU_card tmpCard2Script = null;

	/// <summary>
	/// 0 while no card of the attempt is up and 1 after the first pick; the second pick leaves it
	/// at 1 until clearCard or reFlip sets it back to 0.
	/// </summary>
	private int flippingCard = 0;
	/// <summary>
	/// Face id for each position index; each id appears exactly twice, so every card has one
	/// partner.
	/// </summary>
	private int[] cardId;

	public Material[] original_card_face;
	public Material[] card_face;

	/// <summary>
	/// False from RestartGame until StartGame, and while checkAns and its follow-up coroutine run,
	/// so a third card cannot be turned during a check.
	/// </summary>
	private bool canFlip;
	/// <summary>
	/// Cleared pairs, stored scaled by randomInt like the timer.
	/// </summary>
	private int totalClearCard = 0;

	private int randomInt;
	
	protected override void Start () {
		iPhoneInput = new iPhoneToMouse();
		
		base.Start();
		
		cardId = new int[cardPos.Length]; //store cid for cards
		// The first half gets 0..n/2-1 and the second half repeats them, so 16 positions hold ids
		// 0..7 twice; RestartGame then shuffles them.
		for (int i = 0; i < cardPos.Length/2; i++)
		{
			cardId[i] = i;
		}
		for (int i = cardPos.Length/2; i < cardPos.Length; i++)
		{
			cardId[i] = i - cardPos.Length/2;
		}
		RestartGame();
	}
	
	protected override void StartGame()
	{
		isCountingTime = true;
		isPlaying = true;
		buildCard();

		canFlip = true;
	}
	
	private void Update () {
		if (isCountingTime)
		{
			// Time accrues scaled by randomInt and is divided back out for the label; at 99.9999
			// shown seconds it is clamped so the display never goes past that value.
			waveTimeSpent += Time.deltaTime * randomInt;
			UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/randomInt);
			if (waveTimeSpent >= 99.9999f*randomInt)
			{
				waveTimeSpent = 99.9999f * randomInt;
				UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/randomInt);
			}
			
			if (iPhoneInput.touchCount > 0)
			{
				if (iPhoneInput.GetTouch(0).phase == iPhoneTouchPhase.Began)
				{
					ray = mainCamera.ScreenPointToRay(iPhoneInput.GetTouch(0).position);

					// Only hits within 15 units count, and only objects named like instantiated
					// copies of the card prefab are treated as cards.
					if (Physics.Raycast(ray, out raycastHit, 15))
					{
						GameObject tmpObj = raycastHit.transform.gameObject;
						
						if (tmpObj.name == "NU_card(Clone)")
						{
							NU_card cardScript = tmpObj.GetComponent<NU_card>();
							
							// Taps are ignored on face-up cards, on cards mid-animation and while
							// flipping is locked, which also stops the same card being picked
							// twice.
							if (!cardScript.isUp && !cardScript.isFlipping && canFlip)
							{
								cardScript.flip();
								
								if (flippingCard == 0)
								{
									tmpCard1Script = cardScript;
									flippingCard = 1;
								}
								else if (flippingCard == 1)
								{
									tmpCard2Script = cardScript;
									StartCoroutine(checkAns());
								}
							}
						}
					}
				}
			}
		}
	}
	
	private IEnumerator checkAns()
	{
		canFlip = false;
		TweenPosition tweenP = tmpCard2Script.gameObject.GetComponent<TweenPosition>();
		
		if (tweenP != null)
		{
			// Waits for the second card's flip tween plus 0.3 s so both faces are visible before
			// the pair is judged.
			yield return new WaitForSeconds(tweenP.duration + 0.3f);
		}
		else
		{
			yield return new WaitForSeconds(0.5f);
		}
			
		if (tmpCard1Script.id == tmpCard2Script.id)
		{
			StartCoroutine(clearCard());
		}
		else
		{
			StartCoroutine(reFlip());
		}
	}
	
	//生成卡片
	private void buildCard()
	{
		// Anchors and ids are paired by index, so after the shuffle each anchor shows a random
		// face.
		for (int i = 0; i < 16; i++)
		{
			GameObject newCard = Instantiate(perfabCard) as GameObject;
			newCard.transform.parent = gameObject.transform;
			newCard.transform.localScale = perfabCard.transform.localScale;
			newCard.transform.localPosition = cardPos[i].transform.localPosition;
			NU_card cardScript = newCard.GetComponent<NU_card>();
			
			cardScript.id = cardId[i];
			changeFaceById(newCard, cardId[i]);
		}
	}
	
	private void changeFaceById(GameObject obj, int id)
	{
		// Only slot 0 of the shared material array is replaced with the face for this id; the
		// other slots keep their materials, and the same array is reused for every card.
		original_card_face[0] = card_face[id];
		obj.GetComponent<Renderer>().materials = original_card_face;
	}
	
	private IEnumerator reFlip()
	{
		// A card that still reports isFlipping skips this flip call.
		tmpCard1Script.flip();
		tmpCard2Script.flip();
		
		flippingCard = 0;
		
		TweenPosition tweenP = tmpCard2Script.gameObject.GetComponent<TweenPosition>();
		
		if (tweenP != null)
		{
			yield return new WaitForSeconds(tweenP.duration);
		}
		else
		{
			yield return new WaitForSeconds(0.2f);
		}
		
		canFlip = true;
	}
	
	private IEnumerator clearCard()
	{
		// Each pair adds randomInt; the round ends when the unscaled count reaches half the
		// positions, e.g. 8 pairs for 16 anchors.
		totalClearCard = totalClearCard + 1*randomInt;
		
		GameObject newParticle1 = Instantiate(perfabParticle) as GameObject;
		newParticle1.transform.parent = gameObject.transform;
		newParticle1.transform.localScale = perfabParticle.transform.localScale;
		newParticle1.transform.localPosition = tmpCard1Script.gameObject.transform.localPosition;
		
		Destroy (tmpCard1Script.gameObject);
		
		GameObject newParticle2 = Instantiate(perfabParticle) as GameObject;
		newParticle2.transform.parent = gameObject.transform;
		newParticle2.transform.localScale = perfabParticle.transform.localScale;
		newParticle2.transform.localPosition = tmpCard2Script.gameObject.transform.localPosition;
		
		Destroy (tmpCard2Script.gameObject);
		
		flippingCard = 0;
		
		// Destroy takes effect at the end of the frame, so the component can still be read here
		// before the yield.
		TweenPosition tweenP = tmpCard2Script.gameObject.GetComponent<TweenPosition>();
		
		if (tweenP != null)
		{
			yield return new WaitForSeconds(tweenP.duration);
		}
		else
		{
			yield return new WaitForSeconds(0.2f);
		}
		
		canFlip = true;
		
		if ((cardPos.Length / 2) == (totalClearCard / randomInt))
		{
			isCountingTime = false;
			EndGame(false);
			isPlaying = false;
		}
	}
	
	private void BtnRedClicked()
	{
		BtnClicked(0);
	}
	
	private void BtnGreenClicked()
	{
		BtnClicked(1);
	}
	
	private void BtnBlueClicked()
	{
		BtnClicked(2);
	}
	
	private void BtnClicked(int num)
	{
		if (isCountingTime)
		{
			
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
	
	private void BtnReleased(int num) {
		if (isCountingTime) {
		}
	}

	public override void BtnReplayClicked()
	{
		// Replay is forwarded only mid-round or while the result dialog is showing.
		if (isPlaying || dialogOut.gameObject.activeSelf) {
			base.BtnReplayClicked();
		}
	}
	
	public override void RestartGame() {
		// Stopping coroutines first keeps a pending checkAns or clearCard from touching cards that
		// destroyClone is about to remove.
		StopAllCoroutines();
		base.RestartGame();
		destroyClone();
		// The integer Range excludes its upper bound, so the factor is 1 to 9998; it is never
		// zero, which the divisions throughout depend on.
		randomInt = UnityEngine.Random.Range(1, 9999);
		
		isPlaying = false;
		isCountingTime = false;
		totalTimeSpent = 0;
		waveTimeSpent = 0;
		wave = 0;
		UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/randomInt);
		
		flippingCard = 0;
		canFlip = false;
		ShuffleArray(cardId);
		
		totalClearCard = 0*randomInt;
	}
	
	protected override int CalculateWaveScore()
	{
		int tmpScore = 0;
		// A lower score is better here: under 22 s gives 1, under 31 s gives 2, and anything
		// slower gives 0; e.g. 25 s gives 2.
		if (waveTimeSpent < (22.0f*randomInt))
		{
			tmpScore = 1;
		}
		else if (waveTimeSpent < (31.0f*randomInt))
		{
			tmpScore = 2;
		}
		return tmpScore;
	}
	
	protected override void NewWaveAfterShowingScore()
	{
		isPlaying = true;
		wave++;
		isCountingTime = false;
		waveTimeSpent = 0;
		UpdateTimer(lblTimer1, lblTimer2, waveTimeSpent/randomInt);
		hasFailed = false;
	}

	protected override void SetScore() {
		// Truncates the shown seconds to hundredths, e.g. 12.3456 becomes 12.34.
		gameUtil.gameScore = waveTimeSpent / randomInt - (waveTimeSpent / randomInt) % 0.01f;
		gameUtil.checkScoreHackForTimer1(gameUtil.gameScore, waveTimeSpent, randomInt, 2);
	}

	private IEnumerator Failed()
	{
		FailGame();
		isPlaying = false;
		SetScore();
		yield return new WaitForSeconds(0.5f);
		dialogOut.gameObject.SetActive(true);
		StopAllCoroutines();
	}
	
	private void resetAllTween()
	{
		// Resets each tween of the three handled types found on objects tagged tween.
		GameObject[] fxs = GameObject.FindGameObjectsWithTag("tween");
		foreach(GameObject fx in fxs) {
			TweenPosition tmpTP = fx.GetComponent<TweenPosition>();
			if (tmpTP)
			{
				tmpTP.Reset();
			}
			
			TweenRotation tmpTR = fx.GetComponent<TweenRotation>();
			if (tmpTR)
			{
				tmpTR.Reset();
			}
			
			TweenTransform tmpTT = fx.GetComponent<TweenTransform>();
			if (tmpTT)
			{
				tmpTT.Reset();
			}
		}
	}
	
	private void stopAllTween()
	{
		GameObject[] fxs = GameObject.FindGameObjectsWithTag("tween");
		foreach(GameObject fx in fxs) {
			TweenPosition tmpTP = fx.GetComponent<TweenPosition>();
			if (tmpTP)
			{
				tmpTP.enabled = false;
			}

			TweenRotation tmpTR = fx.GetComponent<TweenRotation>();
			if (tmpTR)
			{
				tmpTR.enabled = false;
			}

			TweenTransform tmpTT = fx.GetComponent<TweenTransform>();
			if (tmpTT)
			{
				tmpTT.enabled = false;
			}
		}
	}
	
	private void destroyClone()
	{
		GameObject[] fxs = GameObject.FindGameObjectsWithTag("clone");
		foreach(GameObject fx in fxs) {
			Destroy(fx);
		}
	}
	
	//random時使用
	private void ShuffleArray(int[] array){
		// Swaps each slot with a random slot from itself to the end; the exclusive upper bound
		// keeps rnd in range, e.g. for length 4, i = 0 picks from 0..3.
		for(int i = 0; i < array.Length; i++){
			int tmp = array[i];
	        int rnd = Random.Range(i, array.Length);
	        array[i] = array[rnd];
	        array[rnd] = tmp;
	    }
	}
}
