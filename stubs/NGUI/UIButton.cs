// Stands in for NGUI's UIButton: a disabled button turns its collider off, so it takes no touches.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public bool isEnabled
	{
		get { Collider col = GetComponent<Collider>(); return col != null && col.enabled; }
		set { Collider col = GetComponent<Collider>(); if (col != null) col.enabled = value; }
	}
}
