/*
 * Shows a bullet hole that destroys itself after 0.1 s, or, when autoDestroy is cleared before
 * Start runs, enables its TweenAlpha and stays.
 */
using System.Collections;
using UnityEngine;

public class SC_Hole : MonoBehaviour
{
    public bool autoDestroy = true;

    void Start()
    {
        if (autoDestroy)
        {
            StartCoroutine(destroy());
        }
        else
        {
            TweenAlpha tweenA = this.gameObject.GetComponent<TweenAlpha>();
            tweenA.enabled = true;
        }
    }

    void Update()
    {

    }

    IEnumerator destroy()
    {
        yield return new WaitForSeconds(0.1f);
        Destroy(this.gameObject);
    }
}
