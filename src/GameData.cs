/// <summary>
/// Holds one level's data: the score, a three-row name set by SetLevelName, the tutorial type,
/// six-entry scoreForGrade and scoreForArcadeMode arrays, the score unit and the score direction.
/// </summary>
public class GameData
{
	public int scorePoint;
	public string[] name = new string[3];
	public string description = string.Empty;
	public TutorialType turType = TutorialType.Tap;
	public float[] scoreForGrade = new float[6];
	public string scoreUnit = string.Empty;
	public bool biggerScoreIsHigher = true;
	public float[] scoreForArcadeMode = new float[6];
	
	public void SetLevelName(string row1, string row2, string row3)
	{
		name[0] = row1;
		name[1] = row2;
		name[2] = row3;
	}
}
