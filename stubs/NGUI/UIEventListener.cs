// Stands in for NGUI's UIEventListener: it turns the OnClick message that NGUI's camera sends to a
// touched object into a call of its onClick delegates. As that camera does, a press and release of
// the mouse on the object's collider (nearest of those under the mouse) that moved less than a few
// pixels between them is a click.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	bool mPressed;
	Vector3 mPressedAt;

	void OnClick() { if (onClick != null) onClick(gameObject); }

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			mPressed = UnderMouse();
			mPressedAt = Input.mousePosition;
		}
		else if (Input.GetMouseButtonUp(0) && mPressed)
		{
			mPressed = false;
			if ((Input.mousePosition - mPressedAt).magnitude < 5f && UnderMouse()) OnClick();
		}
	}

	bool UnderMouse()
	{
		Camera cam = Camera.main;
		RaycastHit hit;
		return cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider.gameObject == gameObject;
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
