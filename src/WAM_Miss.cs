using UnityEngine;

public class WAM_Miss : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Drifts upward at 1.5 units per second in local space, independent of frame rate.
		transform.Translate(Vector3.up * Time.deltaTime * 1.5f);
	}
	
	void destroy(){
		Destroy(this.gameObject);
	}
}
