/*
 * Lays an additive copy of the sprite over it and, before each render, tints the copy along a
 * gradient and pulses its alpha.
 */
using System;
using UnityEngine;

[Serializable]
public class HueSprite : MonoBehaviour
{
    public Material addMat;
    private Transform addSprite;
    private SpriteRenderer addRend;
    public Gradient grad;

    public virtual void Start()
    {
        GameObject gameObject = null;
        gameObject = new GameObject();
        gameObject.transform.parent = transform;
        gameObject.transform.localPosition = new Vector3(0, 0, -0.1f);
        addRend = (SpriteRenderer) gameObject.AddComponent(typeof(SpriteRenderer));
        addRend.sprite = ((SpriteRenderer) GetComponent(typeof(SpriteRenderer))).sprite;
        ((SpriteRenderer) addRend.GetComponent(typeof(SpriteRenderer))).material = addMat;
    }

    public virtual void OnWillRenderObject()
    {
        // The gradient loops every 10 seconds of level time; the alpha swings from 0 to 1 and back
        // over about 8.4 seconds (2π / 0.75).
        addRend.color = grad.Evaluate((Time.timeSinceLevelLoad*0.1f)%1);
        var value = (Mathf.Sin(Time.timeSinceLevelLoad*0.75f) + 1)*0.5f;
        Color color = addRend.color;
        var a = value;
        color.a = a;
        var value2 = color;
        addRend.color = value2;
    }

    public virtual void Main()
    {
    }
}
