/*
 * Pushes this object's Rigidbody2D by the flow of the water trigger it last entered, on each
 * physics step. Over the wave object only the x part counts, scaled by 10. For example, a flow of
 * (0.2, 0.5) becomes (2, 0) before the 15 × fixedDelta factor.
 */
using Boo.Lang;
using System;
using UnityEngine;

[Serializable]
public class WaterAffect : MonoBehaviour
{
	private Collider2D waterObj;
	
	public virtual void FixedUpdate()
	{
		if (!waterObj)
		{
			return;
		}
		if ((bool)ControlScript.waveStatic && waterObj.transform == ControlScript.waveStatic)
		{
			rigidbody2D.AddForce(new Vector2(waterObj.GetComponent<WaterScript>().flow.x * 10f, 0f) * 15f * ControlScript.fixedDelta);
		}
		else
		{
			rigidbody2D.AddForce(waterObj.GetComponent<WaterScript>().flow * 15f * ControlScript.fixedDelta);
		}
	}
	
	public virtual void OnTriggerEnter2D(Collider2D trig)
	{
		if (trig.gameObject.layer == 4 && (bool)trig.GetComponent<WaterScript>())
		{
			// A second overlapping water trigger replaces the first.
			waterObj = trig;
		}
	}
	
	/// <summary>
	/// Leaving the water trigger that pushes this body clears it; leaving another one does not.
	/// </summary>
	public virtual void OnTriggerExit2D(Collider2D trig)
	{
		if (trig.gameObject.layer == 4 && trig == waterObj)
		{
			waterObj = null;
		}
	}
	
	public virtual void Main()
	{
	}
}
