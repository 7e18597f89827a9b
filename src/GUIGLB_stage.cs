/*
 * Scales one stage icon in a centered scroll grid. Start picks the icon sprite from the level that
 * gameList maps this 1-based id to. Update then tweens the icon to 225x184 while the grid centers
 * it and back to 130x110 when another object is centered. The isScaleLarge flag ensures each tween
 * starts once per change rather than every frame.
 */
using UnityEngine;
using Holoville.HOTween;

public class GUIGLB_stage : MonoBehaviour 
{
	public int		id					= 1;
	public UICenterOnChild grid;

	private bool	isScaleLarge;
	private GameUtil gameUtil;

	void Start()
	{
		gameUtil = GameUtil.GetInstance();
		UISprite spr = gameObject.GetComponent<UISprite>();
		spr.spriteName = gameUtil.levelIcons[gameUtil.gameList[id-1]];
		// The first stage starts flagged as large, so no grow tween runs for it at startup.
		if(id == 1)
			isScaleLarge = true;
	}
	
	void onEnable()
	{
	}
	
	void Update()
	{
		// While no object is centered, the icon keeps its current size.
		if(grid.centeredObject!=null)
		{
			if(grid.centeredObject==gameObject)
			{
				if(!isScaleLarge)
				{
					scaleLarge();
					isScaleLarge = true;
				}
			}
			else
			{
				if(isScaleLarge)
				{
					scaleSmall();
					isScaleLarge = false;
				}
			}
		}
	}
	private void scaleLarge()
	{
		TweenParms Param = new TweenParms().Prop ("localScale", new Vector3(225,184,transform.localPosition.z)).Ease (EaseType.Linear);
		HOTween.To (transform, 0.2f, Param);
	}
	
	private void scaleSmall()
	{
		TweenParms Param = new TweenParms().Prop ("localScale", new Vector3(130,110,transform.localPosition.z)).Ease (EaseType.Linear);
		HOTween.To (transform, 0.2f, Param);
	}
}
