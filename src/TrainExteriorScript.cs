/*
 * Fades the train's outer sprite out while a layer 8 collider is inside its trigger and back in
 * otherwise, at 0.01 alpha per delta unit. It also sets the wheel animation speeds from the
 * train's speed.
 */
using UnityEngine;

[System.Serializable]
public class TrainExteriorScript : MonoBehaviour
{
	bool hideExterior = false;
	public AnimateSprite[] wheels;
	
	TrainScript trainScript;
	
	public virtual void  Update (){
		((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).color = new Color(1, 1, 1, Mathf.Clamp01(((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).color.a + (!hideExterior ? 0.01f : -0.01f) * ControlScript.delta));
		
		foreach(AnimateSprite wheel in wheels)
		{
			// Negated difference between speed * 10 and the parent body's actual x velocity.
			wheel.spriteSpeed = -(trainScript.speed * 10 - transform.parent.rigidbody2D.velocity.x);
		}
	}

	public virtual void  OnTriggerEnter2D ( Collider2D  trig  ){
		if(trig.gameObject.layer == 8)
			hideExterior = true;
	}

	public virtual void  OnTriggerStay2D ( Collider2D  trig  ){
		if(trig.gameObject.layer == 8)
			hideExterior = true;
	}

	public virtual void  OnTriggerExit2D ( Collider2D  trig  ){
		if(trig.gameObject.layer == 8)
			hideExterior = false;
	}
	
	/// <summary>
	/// Caches the parent's TrainScript, which Update reads for the wheels.
	/// </summary>
	public virtual void Main(){
		trainScript = (TrainScript)transform.parent.GetComponent(typeof(TrainScript));
	}
}
