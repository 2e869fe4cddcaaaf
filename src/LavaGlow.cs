/*
 * Adds a glow overlay that brightens while the lava surface sits above this object. Start builds
 * the overlay once, and Update fades its alpha in and out.
 */
using System;
using UnityEngine;

[Serializable]
public class LavaGlow : MonoBehaviour
{
	private SpriteRenderer glowSpr;

	public Material addSpriteMat;

	private float burnTime = default(float);

	public virtual void Start()
	{
		GameObject gameObject = null;
		gameObject = new GameObject();
		gameObject.transform.parent = transform;
		// The overlay copies this sprite, scale and rotation, offset by -0.1 on local z.
		gameObject.transform.localPosition = new Vector3(0f, 0f, -0.1f);
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localScale = Vector3.one;
		glowSpr = (SpriteRenderer)gameObject.AddComponent(typeof(SpriteRenderer));
		glowSpr.material = addSpriteMat;
		glowSpr.color = new Color(1f, 0.8f, 0, 1f);
		glowSpr.sprite = ((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).sprite;
	}

	public virtual void Update()
	{
		if ((bool)ControlScript.lavaFlowStatic)
		{
			if (!(ControlScript.lavaFlowStatic.position.y <= transform.position.y))
			{
				// Burn time rises ten times faster than it falls, capped at 1000.
				burnTime = Mathf.Min(1000f, burnTime + ControlScript.delta);
			}
			else
			{
				burnTime = Mathf.Max(0, burnTime - 0.1f * ControlScript.delta);
			}
		}
		// Maps 0 to 1000 onto alpha 0 to 1, so 500 gives 0.5.
		float a = burnTime * 0.001f;
		Color color = glowSpr.color;
		float num2 = (color.a = a);
		Color color2 = color;
		Color color3 = (glowSpr.color = color2);
	}

	public virtual void Main()
	{
	}
}
