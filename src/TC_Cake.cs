/*
 * Launches the cake by pushing its rigidbody along a direction set by angle.
 */
using UnityEngine;

public class TC_Cake : MonoBehaviour {
	
	public float angle = 90;
	public float force = 100;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
	
	void OnEnable ()
	{
		// Angle is measured from straight up: 0 gives (0, 1), 90 gives (1, 0), and -30 gives about
		// (-0.5, 0.87), toward the left.
		Vector3 dir  = new Vector3(Mathf.Sin(angle*Mathf.Deg2Rad), Mathf.Cos(angle*Mathf.Deg2Rad), 0);
		
        gameObject.GetComponent<Rigidbody>().AddForce(dir * force*2);
	}
    
    public void shoot ()
	{
		Vector3 dir  = new Vector3(Mathf.Sin(angle*Mathf.Deg2Rad), Mathf.Cos(angle*Mathf.Deg2Rad), 0);
		
        gameObject.GetComponent<Rigidbody>().AddForce(dir * force*2);
	}
}
