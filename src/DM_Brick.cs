/*
 * Brick view for a GameDaMo round. The Colour value picks a green or red sprite, Flash blinks the
 * brick three times, and DestroyMe moves it off-screen at x -800 and hands it back to GameDaMo for
 * removal.
 */
using UnityEngine;
using System.Collections;

public class DM_Brick : MonoBehaviour {
	private UISprite sprite;
	private int colour;

	// Use this for initialization
	void Awake () {
		sprite = GetComponent<UISprite>();
	}

	/// <summary>
	/// 1 is green and any other value red.
	/// </summary>
	public int Colour {
		get {
			return colour;
		}
		// The sprite changes only once Awake has found it; a value set before that is stored but
		// not shown until set again.
		set {
			colour = value;
			if(sprite != null) {
				if(colour == 1) {
					sprite.spriteName = "dm_brick_green";
				} else {
					sprite.spriteName = "dm_brick_red";
				}
			}
		}
	}
	
	/// <summary>
	/// Three overlapping coroutines start 0.16 s apart, and each darkens the brick for 0.08 s and
	/// then tweens it back to white, giving three blinks over about 0.48 s.
	/// </summary>
	public void Flash() {
		StartCoroutine(ChangeAlpha(0));
		StartCoroutine(ChangeAlpha(0.16f));
		StartCoroutine(ChangeAlpha(0.32f));
	}
	
	IEnumerator ChangeAlpha(float delay) {
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		TweenColor.Begin(gameObject, 0.08f, new Color(0.3f, 0.3f, 0.3f, 1f));
		yield return new WaitForSeconds(0.08f);
		
		TweenColor.Begin(gameObject, 0.08f, new Color(1f, 1f, 1f, 1f));
	}
	
	public void DestroyMe(GameDaMo gameDaMo) {
		transform.localPosition = new Vector3 (-800f, transform.localPosition.y, transform.localPosition.z);
		gameDaMo.RemoveBrick(this);
	}
}
