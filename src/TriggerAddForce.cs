/*
 * While a rigidbody stays in the trigger, pushes it with 1000 times the x and y of this object's
 * up axis.
 */
using UnityEngine;

[System.Serializable]
public class TriggerAddForce : MonoBehaviour
{
	public virtual void  OnTriggerStay2D ( Collider2D  trig  ){
		if(trig.attachedRigidbody)
			trig.attachedRigidbody.AddForce(new Vector2(Vector3.Dot(Vector3.right, transform.up), Vector3.Dot(Vector3.up, transform.up)) * 1000);
	}
}
