/*
 * Holds the widget references for one leaderboard row: photo, name, score, rank and background.
 */
using UnityEngine;

public class GUIGLB_bar : MonoBehaviour 
{
	public UITexture ImgPhoto;
	public UILabel LblName;
	public UILabel LblScore;
	public UILabel LblRank;
	public UISprite spriteBarBG;
}
