/*
 * Detects bubbles leaving the machine. The first bubble in is reported to GUIArcade.stop and
 * revealed; later ones are destroyed.
 */
using UnityEngine;

public class GUIArcade_exit_trigger : MonoBehaviour {
	public bool hasBubble;
	public GUIArcade guiArcade;
	public AudioClip audioBubbleCollise;

	// Use this for initialization
	void Start () {
		hasBubble = false;
	}


	// Update is called once per frame
	void Update () {

	}

	void OnTriggerEnter(Collider other){

		if (other.name == "stage_bubble(Clone)") {

			if (hasBubble == false) {
				AudioUtil.GetInstance ().PlaySoundEffect (audioBubbleCollise);
				hasBubble = true;
				// Untagging keeps destroyClone from removing this bubble.
				other.tag = "Untagged";
				GUIArcade_bubble bubble = other.GetComponent<GUIArcade_bubble> ();
				guiArcade.stop (bubble.id);
				bubble.showStage ();
			} else {
				Destroy (other.gameObject);
			}
		}

	}
}
