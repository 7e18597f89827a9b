// Stands in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture) and the font and atlas
// assets they use. Nothing is drawn: each widget keeps the state the game gives it.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	Color mColor = Color.white;
	int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public virtual Material material { get; set; }

	public virtual Texture mainTexture
	{
		get { return material != null ? material.mainTexture : null; }
		set { if (material != null) material.mainTexture = value; }
	}

	/// <summary>Puts the widget on whole pixels, as NGUI does.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.RoundToInt(pos.x);
		pos.y = Mathf.RoundToInt(pos.y);
		transform.localPosition = pos;
	}
}

public class UILabel : UIWidget
{
	string mText = "";
	UIFont mFont;

	public string text { get { return mText; } set { mText = value ?? ""; } }

	public UIFont font { get { return mFont; } set { mFont = value; } }

	/// <summary>Scales the label to its font's pixel size, as NGUI does.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mFont != null && mFont.size > 0)
			transform.localScale = new Vector3(mFont.size, mFont.size, 1f);
	}
}

public class UISprite : UIWidget
{
	string mSpriteName = "";
	float mFillAmount = 1f;

	public UIAtlas atlas;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
	Material mMat;
	Texture mTexture;

	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

	/// <summary>Made on first use, as NGUI makes a texture's material itself.</summary>
	public override Material material
	{
		get { if (mMat == null) mMat = new Material { mainTexture = mTexture }; return mMat; }
		set { mMat = value; if (value != null) mTexture = value.mainTexture; }
	}

	public override Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; if (mMat != null) mMat.mainTexture = value; }
	}
}

/// <summary>A bitmap font; a reference font hands on to its replacement.</summary>
public class UIFont : MonoBehaviour
{
	UIFont mReplacement;
	public int fontSize;

	public UIFont replacement { get { return mReplacement; } set { mReplacement = value != this ? value : null; } }

	public int size { get { return mReplacement != null ? mReplacement.size : fontSize; } }
}

/// <summary>A sprite sheet: the names of its sprites are what sprite animations play through.</summary>
public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name = "Unity Bug";
	}

	public List<Sprite> spriteList = new List<Sprite>();
}
