using UnityEngine;

/// <summary>
/// The dialog shown when a game is failed. Replay is forwarded to the game; leaving goes back
/// through GameUtil with the game's loading page. Clicks before SetGame are dropped.
/// </summary>
public class DialogOut : MonoBehaviour
{
	private GameBase game;
	
	public void SetGame(GameBase _game)
	{
		game = _game;
	}

	void OnEnable()
	{
		if(game == null)
		{
			return;
		}

		GameUtil gameUtil = GameUtil.GetInstance();
		// Arcade mode never offers the replay button, and once arcade mode is bought replays are
		// free, so the count is shown only when replays are used up one by one.
		game.lblInstantRetry.gameObject.SetActive(!gameUtil.isArcadeMode && !gameUtil.isArcadeOpen);
		if(!gameUtil.isArcadeMode)
		{
			game.lblInstantRetry.text = (gameUtil.timesForInstantReplay / gameUtil.randomInt).ToString();
			game.setReplayBtnMove();
		}
	}

	void BtnReplayClicked()
	{
		if(game != null && !GameUtil.GetInstance().isArcadeMode)
		{
			game.BtnReplayClicked();
		}
	}

	void BtnMenuClicked()
	{
		if(game != null)
		{
			AudioUtil.GetInstance().PlayButtonClickedSound();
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
