/*
 * Sets and reads a single-axis rotation in radians by writing or reading that axis's quaternion
 * component directly.
 */
using UnityEngine;

public static class TransformExtensions {
	public enum Axis { X, Y, Z }
	
	public static void SetRotation2D(
		this Transform transform, float angle,
		Space space = Space.World, Axis axis = Axis.Z) {
		Quaternion yQ = new Quaternion();
		// Quaternions use the half-angle, so pi/2 radians gives a = pi/4, with sin and cos both
		// about 0.707.
		float a = angle % (2f * Mathf.PI) * 0.5f;
		yQ[(int)axis] = Mathf.Sin( a );
		yQ.w = Mathf.Cos( a );
		
		switch(space) {
		case Space.Self:
			transform.localRotation = yQ;
			break;
		default:
			transform.rotation = yQ;
			break;
		}
	}
	
	public static float GetRotation2D(
	this Transform transform, Space space = Space.World,
	Axis axis = Axis.Z) {
		Quaternion xQ;
		switch(space) {
		case Space.Self:
			xQ = transform.localRotation;
			break;
		default:
			xQ = transform.rotation;
			break;
		}
		
		// Rotation * Sign(Real)
		return Mathf.Asin( xQ[ (int) axis] * Mathf.Sign(xQ.w) ) * 2f;
	}
}
