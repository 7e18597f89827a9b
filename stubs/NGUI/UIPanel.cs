// Stands in for NGUI's layout pieces: UIRoot, UIPanel (with UIDrawCall's clipping kinds), UIGrid,
// UIDraggablePanel, SpringPanel, UICenterOnChild and UIScrollBar. They keep their settings and
// move transforms as NGUI does; nothing is drawn and nothing is dragged by touch.
using System.Collections.Generic;
using UnityEngine;

/// <summary>The top of an NGUI hierarchy; activeHeight is the UI's height in virtual pixels.</summary>
public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		PixelPerfect,
		FixedSize,
		FixedSizeOnMobiles,
	}

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public int activeHeight
	{
		get
		{
			int height = Mathf.Max(2, Screen.height);
			if (scalingStyle == Scaling.FixedSize) return manualHeight;
			if (height < minimumHeight) return minimumHeight;
			if (height > maximumHeight) return maximumHeight;
			return height;
		}
	}
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None,
		HardClip,
		AlphaClip,
		SoftClip,
	}
}

public class UIPanel : MonoBehaviour
{
	/// <summary>Centre (x, y) and size (z, w) of the clipped area, in the panel's space.</summary>
	public Vector4 clipRange;
}

/// <summary>Lays its active children out in cells, in child order, on start and when repositionNow is set.</summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	void Reposition()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}

		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float depth = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal) ?
				new Vector3(cellWidth * x, -cellHeight * y, depth) :
				new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	/// <summary>Which axes the panel scrolls along.</summary>
	public Vector3 scale = new Vector3(1f, 0f, 0f);
	public Vector3 currentMomentum = Vector3.zero;

	bool mPressed;
	Vector3 mLast;

	// A press dragged across the screen moves the panel along its axes (a pixel a unit); on release
	// the UICenterOnChild below it recenters, as NGUI's onDragFinished makes it do.
	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			mPressed = true;
			mLast = Input.mousePosition;
		}
		if (!mPressed) return;
		Vector3 delta = Vector3.Scale(Input.mousePosition - mLast, scale);
		mLast = Input.mousePosition;
		if (delta != Vector3.zero)
		{
			foreach (SpringPanel sp in GetComponents<SpringPanel>()) sp.enabled = false;
			transform.localPosition += delta;
			foreach (UIPanel panel in GetComponents<UIPanel>())
				panel.clipRange = new Vector4(panel.clipRange.x - delta.x, panel.clipRange.y - delta.y, panel.clipRange.z, panel.clipRange.w);
		}
		if (!Input.GetMouseButton(0))
		{
			mPressed = false;
			foreach (UICenterOnChild c in GetComponentsInChildren<UICenterOnChild>()) if (c.enabled) c.Recenter();
		}
	}
}

/// <summary>Springs the panel's position towards target (unscaled time), shifting its clip area to match.</summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	float mThreshold = 0f;

	void Update()
	{
		float delta = Time.unscaledDeltaTime;
		Transform trans = transform;
		if (mThreshold == 0f) mThreshold = (target - trans.localPosition).magnitude * 0.005f;

		Vector3 before = trans.localPosition;
		Vector3 after = Vector3.Lerp(before, target, SpringLerp(strength, delta));
		if (mThreshold >= (after - target).magnitude)
		{
			after = target;
			enabled = false;
		}
		trans.localPosition = after;

		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector3 offset = after - before;
			Vector4 cr = panel.clipRange;
			cr.x -= offset.x;
			cr.y -= offset.y;
			panel.clipRange = cr;
		}
	}

	static float SpringLerp(float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		deltaTime = 0.001f * strength;
		float cumulative = 0f;
		for (int i = 0; i < ms; ++i) cumulative = Mathf.Lerp(cumulative, 1f, deltaTime);
		return cumulative;
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		if (!sp.enabled)
		{
			sp.mThreshold = 0f;
			sp.enabled = true;
		}
		return sp;
	}
}

/// <summary>
/// Picks the child nearest the centre of the draggable panel above it and springs the panel to
/// centre that child; done when enabled and whenever Recenter is called.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;

	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void OnEnable() { Recenter(); }

	public void Recenter()
	{
		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (drag == null)
		{
			enabled = false;
			return;
		}
		Transform dt = drag.transform;
		UIPanel panel = drag.GetComponent<UIPanel>();
		Vector3 center = dt.localPosition;
		if (panel != null)
		{
			center.x += panel.clipRange.x;
			center.y += panel.clipRange.y;
		}
		if (dt.parent != null) center = dt.parent.TransformPoint(center);
		drag.currentMomentum = Vector3.zero;

		float min = float.MaxValue;
		Transform closest = null;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			float sqrDist = (t.position - center).sqrMagnitude;
			if (sqrDist < min)
			{
				min = sqrDist;
				closest = t;
			}
		}

		if (closest != null)
		{
			mCenteredObject = closest.gameObject;
			Vector3 offset = dt.InverseTransformPoint(closest.position) - dt.InverseTransformPoint(center);
			if (drag.scale.x == 0f) offset.x = 0f;
			if (drag.scale.y == 0f) offset.y = 0f;
			if (drag.scale.z == 0f) offset.z = 0f;
			SpringPanel.Begin(drag.gameObject, dt.localPosition - offset, springStrength);
		}
		else mCenteredObject = null;
	}
}

/// <summary>A slider: setting scrollValue (0 to 1) calls the onChange delegates.</summary>
public class UIScrollBar : MonoBehaviour
{
	public delegate void OnScrollBarChange(UIScrollBar sb);

	float mScroll = 0f;

	public OnScrollBarChange onChange;

	public float scrollValue
	{
		get { return mScroll; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mScroll != val)
			{
				mScroll = val;
				if (onChange != null) onChange(this);
			}
		}
	}
}
