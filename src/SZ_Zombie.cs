using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// Drives one zombie sprite: its column for hit tests, a look chosen from a hit-count tier, and
/// short tweens for moving down, jumping and dying.
/// </summary>
public class SZ_Zombie : MonoBehaviour {

	private UISprite spZombie;
	private int posX;
	private int type;

	// Use this for initialization
	void Start () {
	
	}
	
	public int PosX{
		set{
			posX = value;
		}
	}

	public void SetType(int hitCount){
		if(spZombie ==null){
			spZombie = GetComponent<UISprite>();
		}
		//0, >30, >60, >90
		type = Mathf.FloorToInt(hitCount/30);
		// Integer division makes tiers of 30: 0 to 29 gives 0, 30 to 59 gives 1, and 90 or more is
		// capped at 3. Tier 0 keeps the current sprite; 75 hits gives tier 2 and "sz_zombie3".
		if(type>3){
			type = 3;
		}
		if(type>0){
			spZombie.spriteName = "sz_zombie"+(type+1);
		}
	}

	public void SetDepth(int depth){
		if(spZombie!=null){
			spZombie.depth = depth;
		}
	}

	public void MoveDown(float targetY){
		Vector3 newPos = gameObject.transform.localPosition;
		newPos.y = targetY;
		TweenPosition.Begin(gameObject,0.15f,newPos);
	}

	public bool Shotted(int shotPosition){
		if(posX==shotPosition){
			return true;
		}else{
			return false;
		}
	}

	public void Jump(){
		Vector3 oriPos = transform.localPosition;
		Vector3 goingPos = oriPos;
		goingPos.y+=100;
		TweenPosition.Begin(gameObject,0.1f,goingPos);
		StartCoroutine(JumpBack(oriPos));
	}

	IEnumerator JumpBack(Vector3 oriPos){
		yield return new WaitForSeconds(0.1f);
		TweenPosition.Begin(gameObject,0.05f,oriPos);
	}

	public void Dead(int[] shotZombieCounts){
		// shotZombieCounts needs at least four entries, one per tier.
		shotZombieCounts[type]++;
		TweenAlpha.Begin(gameObject,0.05f,0);
		StartCoroutine(AutoDestroy());
	}
	IEnumerator AutoDestroy(){
		yield return new WaitForSeconds(0.05f);
		Destroy(gameObject);
	}

	public void DestroyImmediately(){
		Destroy(gameObject);
	}

}
