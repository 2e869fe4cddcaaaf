/*
 * Shows one glint sprite at random intervals at a random point on the object. Main must first
 * create the hidden child sprite. Update then counts sparkleTime down by ControlScript.delta, and
 * at zero it shows the glint, grows and shrinks it along a sine curve, hides it, and draws a new
 * wait between minTime and maxTime.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SparkleScript : MonoBehaviour
{
    public Sprite sparkleSprite;
    public Material sparkleMat;
    public Color sparkleColor;
    private GameObject sparkle;
    private float sparkleTime;
    private float onTime;
    public float limit;
    public bool colliderBounds;
    public float minTime;
    public float maxTime;
    public SparkleScript()
    {
        minTime = 100;
        maxTime = 3000;
    }
    public void Update()
    {
        sparkleTime = Mathf.Max(0, sparkleTime - ControlScript.delta);
        // While sparkleTime is zero the glint is either starting or animating; the timer only
        // restarts once it hides.
        if (sparkleTime == 0)
        {
            if (sparkle.activeSelf)
            {
                // Scale is sin(onTime), which peaks at 1 at π/2 and drops below 0.01 just before
                // π, ending the glint.
                if (!(sparkle.transform.localScale.x >= 0.01f))
                {
                    sparkle.SetActive(false);
                    sparkleTime = UnityEngine.Random.Range(minTime, maxTime);
                }
                else
                {
                    // For example, with delta 16 onTime rises 0.16 per frame, so going from 0.1 to
                    // about π takes around 19 frames.
                    onTime = Mathf.Min(6.2831855f , onTime + 0.01f * ControlScript.delta);
                    var x = Mathf.Sin(onTime);
                    var scale = sparkle.transform.localScale;
                    scale.x = x;
                    sparkle.transform.localScale = scale;
                    // y is copied from x so the glint scales uniformly.
                    x= sparkle.transform.localScale.x;
                    scale = sparkle.transform.localScale;
                    scale.y = x;
                    sparkle.transform.localScale = scale;
                }
            }
            else
            {
                sparkle.SetActive(true);
                // Integer overload, so the angle is a whole degree from 0 to 359.
                var z = UnityEngine.Random.Range(0, 360);
                var angles = sparkle.transform.localEulerAngles;
                angles.z = z;
                sparkle.transform.localEulerAngles = angles;
                // limit scales the spawn area around the collider's center: 1 uses the whole box
                // and 0.5 its middle half. Otherwise the sprite renderer's extents around the
                // origin are used.
                if (colliderBounds) sparkle.transform.localPosition = new Vector3(UnityEngine.Random.Range(-GetComponent<BoxCollider2D>().size.x * 0.5f * limit + GetComponent<BoxCollider2D>().center.x, GetComponent<BoxCollider2D>().size.x * 0.5f * limit + GetComponent<BoxCollider2D>().center.x), UnityEngine.Random.Range(-GetComponent<BoxCollider2D>().size.y * 0.5f * limit + GetComponent<BoxCollider2D>().center.y, GetComponent<BoxCollider2D>().size.y * 0.5f * limit + GetComponent<BoxCollider2D>().center.y), -0.1f);
                else {sparkle.transform.localPosition = new Vector3(UnityEngine.Random.Range(-GetComponent<SpriteRenderer>().bounds.extents.x * limit, GetComponent<SpriteRenderer>().bounds.extents.x * limit), UnityEngine.Random.Range(-GetComponent<SpriteRenderer>().bounds.extents.y * limit, GetComponent<SpriteRenderer>().bounds.extents.y * limit), -0.1f);
                }
                onTime = 0.1f;
                var x = Mathf.Sin(onTime);
                var scale = sparkle.transform.localScale;
                scale.x = x;
                sparkle.transform.localScale = scale;
                    x= sparkle.transform.localScale.x;
                    scale = sparkle.transform.localScale;
                    scale.y = x;
                    sparkle.transform.localScale = scale;
            }
        }
    }

    public void Main() {
        sparkle = new GameObject();
        sparkle.transform.parent = transform;
        sparkle.AddComponent<SpriteRenderer>();
        sparkle.GetComponent<SpriteRenderer>().sprite = sparkleSprite;
        sparkle.GetComponent<SpriteRenderer>().material = sparkleMat;
        sparkle.GetComponent<SpriteRenderer>().color = sparkleColor;
        sparkle.SetActive(false);
        // The first wait uses fixed bounds of 100..3000 rather than minTime and maxTime.
        sparkleTime = UnityEngine.Random.Range(100, 3000);
    }
}
