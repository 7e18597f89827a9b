/*
 * Holds the in-game dialog, countdown image, score and audio references as public fields. It
 * passes resume clicks to the GameBase given by SetGame and ignores them until one is set.
 */
using UnityEngine;

public class GameDialogsController : MonoBehaviour
{
	public DialogOut dialogOut;
	public DialogPause dialogPause;
	public GUIResultCalculating guiResultCalculating;
	public GameObject guiLoading;
	public UILabel lblInstantFailMessage;
	public GameObject imgReady;
	public GameObject imgGo;
	public GameObject imgTimesUp;
	public GameObject scoreObj;
	public UISprite imgScore;
	public UISprite imgCircle;
	
	public AudioClip audioReady;
	public AudioClip audioGo;
	public AudioClip audioScoreOkay;
	public AudioClip audioScoreGreat;
	public AudioClip audioScoreAwesome;

	private GameBase game;
	
	public void SetGame(GameBase _game)
	{
		game = _game;
	}
	
	void BtnResumeClicked()
	{
		if(game != null)
		{
			game.BtnResumeClicked();
		}
	}
}
