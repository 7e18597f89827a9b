/*
 * Presents the mouse buttons through a touch-like interface, with a touch count and a position
 * with a phase.
 */
using UnityEngine;

public class iPhoneToMouse{
	public struct pos {
		public Vector2 position;
		public iPhoneTouchPhase phase;
	}

	/// <summary>
	/// Reports one touch while either button is held or released this frame, and none otherwise.
	/// </summary>
	public int touchCount{
		get {
			if (Input.GetMouseButton (0) ||
			    Input.GetMouseButton (1) ||
			    Input.GetMouseButtonUp (0) ||
			    Input.GetMouseButtonUp (1)) {
				return 1;
			}
			return 0;
		}
	}

	public pos GetTouch(int ID){
		pos p = new pos ();
		p.position = Input.mousePosition;
		if (Input.GetMouseButtonDown (ID)) {
			p.phase = iPhoneTouchPhase.Began;
		} else if (Input.GetMouseButton (ID)) {
			p.phase = iPhoneTouchPhase.Moved;
		}

		// Checked last so a release overrides Began or Moved; with no button activity the phase
		// stays at the enum's default.
		if (Input.GetMouseButtonUp (ID)) {
			p.phase = iPhoneTouchPhase.Ended;
		}
		return p;
	}
}
