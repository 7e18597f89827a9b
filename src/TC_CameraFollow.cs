using UnityEngine;

public class TC_CameraFollow : MonoBehaviour {
	public GameObject target;
	public bool isFollowing = true;
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
        // While following, follows the target only on x, so height and depth stay where they were set.
        if (isFollowing)
            gameObject.transform.position = new Vector3(target.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z);
	}
}
