/*
 * Scrolls the track child against the global train speed and pushes bodies that touch the trigger
 * toward the track's motion. The track wraps between the two ends of this object's box collider. A
 * TrainScript on an entering body gets the negated speed.
 */
using UnityEngine;

[System.Serializable]
public class TrackScript : MonoBehaviour
{
	public Transform track;
	public float speed;
	public LayerMask colMask;
	
	// Update is called once per frame
	public virtual void  Update (){
		speed = ControlScript.trainSpeedStatic;
		
		if(speed > 0)
		{
			// Moves left at speed * 0.01 per delta unit. Past the collider's left half-width it
			// jumps to the right edge, so the pattern loops.
			if(track.localPosition.x > ((BoxCollider2D)GetComponent(typeof(BoxCollider2D))).size.x * -0.5f)
				track.localPosition = new Vector3(track.localPosition.x - speed * 0.01f * ControlScript.delta, track.localPosition.y, track.localPosition.z);
			else
				track.localPosition = new Vector3(((BoxCollider2D)GetComponent(typeof(BoxCollider2D))).size.x * 0.5f, track.localPosition.y, track.localPosition.z);
		}
		else if(speed < 0)
		{
			if(track.localPosition.x < ((BoxCollider2D)GetComponent(typeof(BoxCollider2D))).size.x * 0.5f)
				track.localPosition = new Vector3(track.localPosition.x - speed * 0.01f * ControlScript.delta, track.localPosition.y, track.localPosition.z);
			else
				track.localPosition = new Vector3(((BoxCollider2D)GetComponent(typeof(BoxCollider2D))).size.x * -0.5f, track.localPosition.y, track.localPosition.z);		
		}
	}

	public virtual void  FixedUpdate (){
		
		speed = ControlScript.trainSpeedStatic;
		
	}

	public virtual void  OnTriggerEnter2D ( Collider2D  trig  ){
		
		speed = ControlScript.trainSpeedStatic;
		
		if(trig.attachedRigidbody)
		{
			// Pushes only bodies not already moving with the track at 10 * speed. For example,
			// speed 1 gives a -100 * timeScale push to any body with x velocity above -10, once
			// per entry.
			if(trig.attachedRigidbody.velocity.x * (speed <= 0 ? -1 : 1) > speed * (speed <= 0 ? 1 : -1) * 10)
				trig.attachedRigidbody.AddForce(new Vector2(-100 * speed * Time.timeScale, 0));
			if(((TrainScript)trig.attachedRigidbody.GetComponent(typeof(TrainScript))))
				((TrainScript)trig.attachedRigidbody.GetComponent(typeof(TrainScript))).speed = -speed;
		}
	}
}
