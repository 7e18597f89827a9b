using UnityEngine;

public class arcade_machine_Trigger_addForce : MonoBehaviour {
	public Vector3 force;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerStay(Collider other){
		// Any collider staying in the zone is pushed every physics step; one without a Rigidbody
		// makes GetComponent return null here.
		Rigidbody rb = other.gameObject.GetComponent<Rigidbody> ();
		rb.AddForce (force);
	}
}
