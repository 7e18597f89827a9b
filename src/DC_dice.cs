/*
 * Moves one physical die. Reset makes it kinematic at the pos anchor, in a preset rotation for
 * finalFace. roll hands it to physics with a push along angle while Update spins it. Once it has
 * entered the Top trigger, its next hit on Ground freezes it, reports dice_id to gameDice and
 * snaps it back to that preset pose.
 */
using UnityEngine;

public class DC_dice : MonoBehaviour {
	
	public int dice_id;

	public GameDice gameDice;
	public int finalFace;

	public Transform pos;
	public float angle;
	
	public bool isRolling;
	
	private bool canStop;
	
	Vector3 angleForDice = Vector3.zero;
	public float force = 100f;
	public float mass = 0.8f;
	private Vector3 angularVelocity = new Vector3(250f, 250f, 250f);
	

	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// Each test needs an axis within about 8 degrees of world up (a dot above 0.99). The forward,
	/// right and up axes map to fixed face numbers, and 0 means no face lies flat.
	/// </summary>
	private int CalcSideUp() {
		
		float dot = Vector3.Dot(transform.forward, Vector3.up);
		if (dot > 0.99f)
			return 5;
		else if (dot < -0.99f)
			return 2;
		
		dot = Vector3.Dot(transform.right, Vector3.up);
		if (dot > 0.99f)
			return 4;
		else if (dot < -0.99f)
			return 3;
		
		dot = Vector3.Dot(transform.up, Vector3.up);
		if (dot > 0.99f)
			return 6;
		else if (dot < -0.99f)
			return 1;
		
		return 0;
	}
	
	// Update is called once per frame
	void Update () {
	
		if(isRolling){
			// Spin speed grows with Rigidbody mass: at the default mass of 0.8, each axis turns
			// 200 degrees per second.
			transform.Rotate(angularVelocity * GetComponent<Rigidbody>().mass * Time.deltaTime, Space.Self);
		}
	
	}
	
	void diceAngle(){
		switch (finalFace){
		case 1:
			angleForDice = new Vector3(355f, 10f, 90f);
			break;
		case 2:
			angleForDice = new Vector3(0f, 100f, 175f);
			break;
		case 3:
			angleForDice = new Vector3(0f, 100f, 85f);
			break;
		case 4:
			angleForDice = new Vector3(0f, 280f, 95f);
			break;
		case 5:
			angleForDice = new Vector3(0f, 100f, 355f);
			break;
		case 6:
			angleForDice = new Vector3(5f, 190f, 180f);
			break;
		default:
			angleForDice = new Vector3(-5f, 10f, 0f);
			break;
		}	
	}
	
	public void roll(){
		GetComponent<Rigidbody>().isKinematic = false;
		
		isRolling = true;
		// angle is in degrees from straight up in the XY plane: 0 pushes along +Y and 90 along +X.
		// The force is doubled, giving 200 with the defaults.
		Vector3 movement = new Vector3(Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad), 0f);
		GetComponent<Rigidbody>().AddForce(movement * force * 2f);
		
	}
	
	public void Reset(){
		GetComponent<Rigidbody>().mass = mass;
		GetComponent<Rigidbody>().isKinematic = true;
		isRolling = false;
		canStop = false;
		
		if(finalFace == 0){
			finalFace = dice_id;
		}

		diceAngle();
		transform.eulerAngles = angleForDice;
		transform.localPosition = pos.localPosition;
	
	}
	
	void OnCollisionEnter (Collision collision){
		if(collision.gameObject.name == "Ground" && isRolling && canStop){
			GetComponent<Rigidbody>().isKinematic = true;
			isRolling = false;
			canStop = false;

			gameDice.updateDiceFace(dice_id);
			
			// rotate to fix gap
			diceAngle();
			transform.eulerAngles = angleForDice;
			transform.localPosition = pos.localPosition;
		}
	}
	
	//in case dice falls from the top of the table
	void OnTriggerEnter (Collider other) {
		if(other.name == "Top" && isRolling){
			canStop = true;
		}
	}
	
	
	
}
