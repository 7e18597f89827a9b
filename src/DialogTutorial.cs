using UnityEngine;

/// <summary>
/// The tutorial page GUIStageDescription opens before a game's first play; its button starts the
/// game.
/// </summary>
public class DialogTutorial : MonoBehaviour {
	void BtnPlayClicked () {
		AudioUtil.GetInstance().PlayButtonClickedSound();
		GameUtil.GetInstance().LoadGame();
	}
}
