using UnityEngine;

public class GUIArcade_timeScale_trigger : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	void OnTriggerStay(Collider other){
		// Drops back to normal speed as soon as a bubble enters this zone, undoing the 7x
		// speed-up.
		if ( other.name == "stage_bubble(Clone)" && Time.timeScale > 1) {
			Time.timeScale = 1;
		}
	}
}
