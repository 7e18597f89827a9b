/*
 * Makes a can fly off when it is hit: enabling the component pushes it up and away with physics
 * and swaps in the broken sprite. Its on-screen size shrinks as it travels farther in z. Hitting
 * the wall changes its layer, and hitting the death line destroys it.
 */
using System.Collections;
using UnityEngine;

public class SC_Can : MonoBehaviour
{
    public float force;
    public string breakSpriteName;

    Vector3 oriScale;
    float oriPosZ;
    float scaleRange = 1f;
    float currentScaleRange = 1f;

    void Start()
    {
        this.oriScale = this.transform.localScale;
        this.oriPosZ = this.transform.localPosition.z;
        // Layer 9 until the can hits colliderWall, which moves it to layer 10.
        this.gameObject.layer = 9;
    }

    void Update()
    {
        // Scale falls linearly from 1 to 0.5 over 700 units of z travel from the start position,
        // e.g. 350 units gives 0.75; Lerp clamps t, so it stays at 0.5 past that and at 1 for
        // negative travel.
        currentScaleRange = (transform.localPosition.z - this.oriPosZ) / 700f;
        this.scaleRange = Mathf.Lerp(1f, 0.5f, this.currentScaleRange);
        this.transform.localScale = new Vector3(this.oriScale.x * this.scaleRange, this.oriScale.y * this.scaleRange, this.transform.localScale.z);
    }

    void OnEnable()
    {
        StartCoroutine(shot());
    }

    /// <summary>
    /// After 0.05 s the rigidbody is made dynamic and gets an upward push of 0.8*force and a
    /// forward push of force.
    /// </summary>
    IEnumerator shot()
    {
        yield return new WaitForSeconds(0.05f);
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Rigidbody>().AddForce(Vector3.up * force * 0.8f);
        GetComponent<Rigidbody>().AddForce(Vector3.forward * force);
        UISprite sprite = this.gameObject.GetComponent<UISprite>();
        sprite.spriteName = this.breakSpriteName;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.name == "colliderWall")
        {
            this.gameObject.layer = 10;
        }
        if (collision.gameObject.name == "deathLine")
        {
            Destroy(this.gameObject);
        }
    }
}
