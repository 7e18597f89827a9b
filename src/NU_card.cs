/*
 * Holds a card's pair id and face state, and animates a flip by rotating the card with HOTween
 * while its TweenPosition moves it between its laid-out position and flippingHeight on z.
 */
using UnityEngine;
using Holoville.HOTween;

public class NU_card : MonoBehaviour {
	
	public int id;
	public bool isUp;
	public TweenPosition tweenP;
	public bool isFlipping = false;
	
	public float flippingHeight = -150;
	
	// Use this for initialization
	void Start () {
		tweenP.from = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
		tweenP.to = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, flippingHeight);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void flip()
	{
		// A flip during an animation is ignored; only flipFinish clears isFlipping. Turning face
		// down ends at y 180, and face up at y 360.
		if (!isFlipping)
		{
			isFlipping = true;
			if (isUp)
			{
				isUp = false;
				HOTween.To(
	        		gameObject.transform,
			        tweenP.duration,
			        new TweenParms().
			            Prop("localEulerAngles", new Vector3(0f, 180f, 90f)).
			            Ease(EaseType.Linear)
	        	);
	        }
			else
			{
				isUp = true;
				HOTween.To(
	        		gameObject.transform,
			        tweenP.duration,
			        new TweenParms().
			            Prop("localEulerAngles", new Vector3(0f, 360f, 90f)).
			            Ease(EaseType.Linear)
	        	);
			}
			
			tweenP.Reset();
			tweenP.enabled = true;
		}
	}
	
	public void flipFinish()
	{
		isFlipping = false;
	}
}
