/*
 * Makes a debris body float and drift while it is inside syrup, butter or layer 4 volumes. The
 * trigger callbacks record the volume, and FixedUpdate turns the wet flag into gravity and drag
 * settings on every physics step.
 */
using System;
using UnityEngine;

[Serializable]
public class DebrisScript : MonoBehaviour
{
    private bool wet;
    /// <summary>
    /// Only the last entered volume is kept, and leaving a volume of any of the three kinds clears
    /// both this field and wet.
    /// </summary>
    private Collider2D wetObj;

    public virtual void FixedUpdate()
    {
        // A destroyed volume compares as null in Unity, so the body dries out instead of staying
        // wet.
        if (!wetObj && wet) wet = false;
        else if (wetObj)
        {
            if (wetObj.GetComponent(typeof(WaterScript))) rigidbody2D.AddForce(((WaterScript) wetObj.GetComponent(typeof(WaterScript))).flow*0.01f);
            // A burning butter volume keeps drying the body on every step for as long as it is the
            // tracked volume.
            if (wetObj.GetComponent(typeof(ButterScript)) && ((ButterScript) wetObj.GetComponent(typeof(ButterScript))).onFire) wet = false;
        }

        rigidbody2D.gravityScale = !wet ? 0.5f : -0.1f;
        rigidbody2D.drag = !wet ? 0 : 0.1f;
        rigidbody2D.angularDrag = !wet ? 0.05f : 0.1f;
    }

    public virtual void OnTriggerEnter2D(Collider2D trig)
    {
        if (trig.gameObject.layer == 14 && trig.tag == "syrup")
        {
            wet = true;
            wetObj = trig;
        }

        if (trig.gameObject.layer == 15 && trig.tag == "butter")
        {
            wet = true;
            wetObj = trig;
        }

        if (trig.gameObject.layer == 4)
        {
            wet = true;
            wetObj = trig;
        }
    }

    public virtual void OnTriggerExit2D(Collider2D trig)
    {
        if (trig.gameObject.layer == 14 && trig.tag == "syrup")
        {
            wet = false;
            wetObj = null;
        }

        if (trig.gameObject.layer == 15 && trig.tag == "butter")
        {
            wet = false;
            wetObj = null;
        }

        if (trig.gameObject.layer == 4)
        {
            wet = false;
            wetObj = null;
        }
    }

    public virtual void Main()
    {
    }
}
