/*
 * Starts the shared music, then shows the stage-name or arcade panel when GameUtil requests it,
 * clearing that one-shot flag. Otherwise it shows stage selection.
 */
using UnityEngine;

public class SceneSelectionController : MonoBehaviour
{
	public GameObject guiStageSelection;
	public GameObject guiStageName;
	public GameObject guiArcade;
	public AudioClip commonBGM;
	
	void Start()
	{
		AudioUtil.GetInstance().ResetBGMusicClip(commonBGM);

		GameUtil gameUtil = GameUtil.GetInstance();
		
		// If both flags are set, the name page wins and the arcade flag stays set.
		if(gameUtil.isGoingToGameNamePage)
		{
			gameUtil.isGoingToGameNamePage = false;
			guiStageName.SetActive(true);
			if(guiStageSelection.activeInHierarchy)
			{
				guiStageSelection.SetActive(false);
			}
		}
		else if(gameUtil.isGoingToArcadePage)
		{
			gameUtil.isGoingToArcadePage = false;
			guiArcade.SetActive(true);
			if(guiStageSelection.activeInHierarchy)
			{
				guiStageSelection.SetActive(false);
			}
		}
		else
		{
			guiStageSelection.SetActive(true);
		}
	}
	
}
