using UnityEngine;

/// <summary>
/// Trigger on a fire object; reports its id to the game when it enters the collider named
/// "deadLine".
/// </summary>
public class BB_Fire : MonoBehaviour
{
	public int id;
	public GameBombBurning script;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other) {
		// Matches by object name, so renaming the line object in the scene stops detection.
		if (other.name == "deadLine") {
			script.touchDeadLine(id);
		}
	}
}
