using UnityEngine;

[System.Serializable]
public class TrapperScript : MonoBehaviour
{
	bool done = false;
	
	// Update is called once per frame
	public virtual void  Update (){
		// Set every frame once triggered, so the trap animation keeps playing.
		if(done)
			((AnimateSprite)GetComponent(typeof(AnimateSprite))).spriteSpeed = 2;
	}
	
	// OnTriggerEnter2D is called when another object touches the trigger
	public virtual void  OnTriggerEnter2D ( Collider2D  trig  ){
		if(trig.gameObject.layer == 8)
		{
			done = true;
			// Sets upward velocity on the squashed player before dying.
			trig.rigidbody2D.velocity = new Vector2(trig.rigidbody2D.velocity.x, 10);
			((CharacterScript)trig.GetComponent(typeof(CharacterScript))).Die(CharacterScript.Cause.squashed);
		}
	}
}
