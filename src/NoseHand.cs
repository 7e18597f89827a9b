using UnityEngine;

/// <summary>
/// Pull shows the hand on the left or right, mirrored by the sign of its x scale, at height -150.
/// Update then slides it down at 3 units per second until its local y is at or below -340.
/// </summary>
public class NoseHand : MonoBehaviour {
    bool isPulling = false;
    /// <summary>
    /// Negative, so the Translate call moves the hand down.
    /// </summary>
    float ySpeed = -3f;

    void Update() {
        if (isPulling) {
            if (transform.localPosition.y > -340) {
                transform.Translate(0,ySpeed * Time.deltaTime,0,Space.Self);
            } else {
                isPulling = false;
            }
        }
    }

    public void Pull(bool isLeft) {
        isPulling = true;
        if (!gameObject.activeInHierarchy) {
            gameObject.SetActive(true);
        }
        if (isLeft) {
            transform.localScale = new Vector3(184,transform.localScale.y,transform.localScale.z);
            transform.localPosition = new Vector3(-100, -150, transform.localPosition.z);
        } else {
            transform.localScale = new Vector3(-184, transform.localScale.y, transform.localScale.z);
            transform.localPosition = new Vector3(100, -150, transform.localPosition.z);
        }
    }
}
