/*
 * Passes pause and replay clicks to the GameBase given by SetGame. Clicks are ignored until a game
 * is set.
 */
using UnityEngine;

public class GameCommonController : MonoBehaviour
{
	public GameObject timer;
	public GameObject imgTimerBar;
	public UILabel lblTimer1;
	public UILabel lblTimer2;
	public GameObject btnPause;
	public GameObject btnReplay;

	private GameBase game;
	
	public void SetGame(GameBase _game)
	{
		game = _game;
	}

	void BtnPauseClicked()
	{
		if(game != null)
		{
			game.BtnPauseClicked();
		}
	}
	
	void BtnReplayClicked()
	{
		if(game != null)
		{
			game.BtnReplayClicked();
		}
	}
}
