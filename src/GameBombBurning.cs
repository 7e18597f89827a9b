using UnityEngine;

/// <summary>
/// Press-counting minigame: count presses of the buttons while the fuse burns; the game ends when
/// a fire reaches the dead line.
/// </summary>
public class GameBombBurning : GameBase {
	// The fires that run along the fuse, each moved by its TweenPosition.
	public BB_Fire[] fires;

	int totalScore;

	bool isEndGame;

	//audio
	public AudioClip pressSound;

	// anti hack
	private int randomInt;

	protected override void Start() {
		base.Start();
		RestartGame();
	}

	protected override void StartGame() {
		isPlaying = true;
		for (int i = 0; i < fires.Length; i++) {
			fires[i].GetComponent<TweenPosition>().Reset();
			fires[i].GetComponent<TweenPosition>().enabled = true;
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
		if (isPlaying && !isEndGame) {
			// Each press adds randomInt, so totalScore / randomInt is the press count shown with
			// three digits.
			totalScore += 1 * randomInt;
			lblTimer1.text = string.Format("{0:D3}", totalScore / randomInt);
			AudioUtil.GetInstance().PlaySoundEffect(pressSound);
		}
	}

	/// <summary>
	/// Called by BB_Fire; whichever fire gets there first ends the game.
	/// </summary>
	public void touchDeadLine(int id) {
		if (isPlaying && !isEndGame) {
			isEndGame = true;
			isPlaying = false;
			stopFires();
			EndGame(true);
		}
	}

	public override void BtnReplayClicked() {
		if (isPlaying || dialogOut.gameObject.activeSelf) {
			base.BtnReplayClicked();
		}
	}

	public override void RestartGame() {
		StopAllCoroutines();
		base.RestartGame();

		isPlaying = false;

		// Set before any scaled value is reset so the divisions below use the new multiplier.
		randomInt = UnityEngine.Random.Range(1, 9999);

		totalScore = 0 * randomInt;
		lblTimer1.text = string.Format("{0:D3}", totalScore / randomInt);

		isEndGame = false;

		// The fires wait at the start of the fuse until StartGame lights it.
		stopFires();
		for (int i = 0; i < fires.Length; i++) {
			fires[i].GetComponent<TweenPosition>().Reset();
		}
	}

	protected override void SetScore() {
		gameUtil.gameScore = (totalScore / randomInt);
		gameUtil.checkScoreHackForPoint((int)gameUtil.gameScore, totalScore, randomInt);
	}

	private void stopFires() {
		for (int i = 0; i < fires.Length; i++) {
			fires[i].GetComponent<TweenPosition>().enabled = false;
		}
	}
}
