/*
 * Holds a spawned bubble's stage id and icon and plays its reveal. One second after showStage, it
 * fades the bubble shell and freezes its physics body. It then tweens its rotation from its
 * current pose, its position to the local x-y origin, and the stage scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class GUIArcade_bubble : MonoBehaviour {
	public int id;
	public UISprite ImgStage;
	public TweenAlpha ImgBubble;
	public TweenScale stage;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	private void disappearBubble(){
		ImgBubble.enabled = true;
	}

	public void showStage(){
		StartCoroutine (currentShowStage());
	}

	public IEnumerator currentShowStage(){
		yield return new WaitForSeconds (1f);
		disappearBubble ();

		// Kinematic, so wind and gravity no longer move it and only the tweens do.
		this.GetComponent<Rigidbody> ().isKinematic = true;

		TweenRotation tweenR = this.gameObject.GetComponent<TweenRotation> ();
		tweenR.from = this.gameObject.transform.localRotation.eulerAngles;
		tweenR.enabled = true;

		TweenPosition tweenP = this.gameObject.GetComponent<TweenPosition> ();
		tweenP.from = this.gameObject.transform.localPosition;
		tweenP.to = new Vector3 (0f, 0f, this.gameObject.transform.localPosition.z);
		tweenP.enabled = true;

		stage.enabled = true;
	}
		
	void OnCollisionEnter(Collision collision){

	}



}
