/*
 * Animates one spawned hair falling: it starts at a random tilt, drops at a jittered speed while
 * swaying sideways, fades below y -230 and destroys itself below -370.
 */
using UnityEngine;

public class NoseHair : MonoBehaviour {
	
	private Vector3 myPos;
	private float xAmount;
	private int xContiuneTimes;
	private int maxXContinueTimes;
	
	private UISprite uiSprite;
	private float colorR;
	private float colorG;
	private float colorB;
	private float alpha;
	
	private float ySpeed = 150f;
	private float xSpeed = 80f;
	
	private bool isMoveLeft = true;
	
	private float fadeSpeed = 1f;
	
	// Use this for initialization
	void Start () {
		// The sway direction reverses after 40 to 149 frames; Range(0, 2) returns 0 or 1, so both
		// starting directions are equally likely.
		maxXContinueTimes = UnityEngine.Random.Range(40,150);
		
		if (UnityEngine.Random.Range(0, 2) == 0)
		{
			isMoveLeft = false;
		}
		
		myPos = transform.localPosition;
		
		uiSprite = gameObject.GetComponent<UISprite>();
		colorR = uiSprite.color.r;
		colorG = uiSprite.color.g;
		colorB = uiSprite.color.b;
		alpha = 1f;
		transform.Rotate(new Vector3(0f, 0f, (float)UnityEngine.Random.Range(0, 180)), Space.World);
	}
	
	// Update is called once per frame
	void Update () {
		if (myPos.y > -370f)
		{
			Fall();
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	void Fall()
	{
		// Both speeds are rerolled each frame, within ±30 and ±20 of their bases, and scaled by
		// frame time.
		myPos.y -= UnityEngine.Random.Range(ySpeed-30f, ySpeed+30f) * Time.deltaTime; 
		xAmount = UnityEngine.Random.Range(xSpeed-20f, xSpeed+20f) * Time.deltaTime;
		
		if (xContiuneTimes < maxXContinueTimes)
		{
			xContiuneTimes++;
		}
		else
		{
			xContiuneTimes = 0;
			isMoveLeft = !isMoveLeft;
		}
		
		if (isMoveLeft)
		{
			myPos.x -= xAmount;
		}
		else
		{
			myPos.x += xAmount;
		}
		
		transform.localPosition = myPos;
		
		if (myPos.y < -230f)
		{
			// Below -230, alpha falls by 1 per second while the sprite keeps its original color.
			alpha -= fadeSpeed * Time.deltaTime;
			uiSprite.color = new Color(colorR, colorG, colorB, alpha);
		}
	}
}
