using UnityEngine;
public class DC_CameraFollow : MonoBehaviour {
	
	public GameObject target;
	public bool isFollowing = true;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// While following, keeps the camera 700 above the target and at z 1200; x is always 0.
		if (isFollowing)
			transform.localPosition = new Vector3(0f, target.transform.localPosition.y + 700f, 1200f);
	}
}
