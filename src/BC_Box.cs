/*
 * Shows a box sprite chosen by its id, keeps its column, and destroys itself when cleared.
 */
using UnityEngine;

public class BC_Box : MonoBehaviour {
	
	public int column;
	public int id =1;
	
	void Start () {
		UISprite sp = this.gameObject.GetComponent<UISprite>();
		sp.spriteName = "box_clear_box_" + id;
	}
	
	void Update () {
	
	}
	
	public void clear(){
		Destroy(this.gameObject);
	}
}
