using UnityEngine;

/// <summary>
/// The pause dialog. Btn holds its resume, replay and leave buttons in that order; resume is
/// forwarded by GameDialogsController. Clicks before SetGame are dropped.
/// </summary>
public class DialogPause : MonoBehaviour
{
	public GameObject[] Btn;

	private GameBase game;
	
	public void SetGame(GameBase _game)
	{
		game = _game;
	}

	/// <summary>
	/// Unpauses first; if no replay is left the game pauses again behind its message.
	/// </summary>
	void BtnReplayClicked()
	{
		if(game != null && !GameUtil.GetInstance().isArcadeMode)
		{
			game.BtnResumeClicked();
			game.BtnReplayClicked();
		}
	}

	void BtnMenuClicked()
	{
		if(game != null)
		{
			AudioUtil.GetInstance().PlayButtonClickedSound();
			Time.timeScale = 1f;
			GameUtil gameUtil = GameUtil.GetInstance();
			if(!gameUtil.isArcadeMode)
			{
				gameUtil.GoToSelectionPage(gameObject, game.GetLoadingPage(), false, false, false);
			}
			else
			{
				gameUtil.GoToMainMenu(gameObject, game.GetLoadingPage(), false);
			}
		}
	}
}
