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
		// Any collider with a Rigidbody staying in the zone is pushed every physics step.
		Rigidbody rb = other.gameObject.GetComponent<Rigidbody> ();
		if (rb != null) {
			rb.AddForce (force);
		}
	}
}
