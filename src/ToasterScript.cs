/*
 * Launches the player (layer 8) upward. Entering the trigger while idle and with no cooldown flags
 * the character as toasting for 30 fixedDelta units. It then gets an upward force of power * 1000,
 * and a 20-unit cooldown starts.
 */
using UnityEngine;

[System.Serializable]
public class ToasterScript : MonoBehaviour
{
	public Transform handle;
	public float power = 5;
	bool toasting;
	float toastTimer;
	Transform person;
	float endTimer;
	float handleLerp = 1;
	
	public virtual void  FixedUpdate (){
		toastTimer = Mathf.Max(0, toastTimer - ControlScript.fixedDelta);
		endTimer = Mathf.Max(0, endTimer - ControlScript.fixedDelta);
		
		if(toasting && toastTimer == 0)
		{
			toasting = false;
			((CharacterScript)person.GetComponent(typeof(CharacterScript))).toasting = false;
			// Dividing by timeScale (floored at 0.0001 to avoid division by zero) raises the force
			// as time slows; for example, timeScale 0.5 doubles it.
			person.rigidbody2D.AddForce(new Vector2(0, power * 1000 / Mathf.Max(Time.timeScale, 0.0001f)));
			endTimer = 20;
			handleLerp = 0;
		}
		
		// Moves from 0.35 down to -0.85 while toasting (0.1 per unit, 10 units) and back up after
		// launch (0.2 per unit, 5 units); handleLerp resets to 0 at each switch.
		handle.localPosition = new Vector3(handle.localPosition.x, Mathf.Lerp(!toasting ? -0.85f : 0.35f, !toasting ? 0.35f : -0.85f, handleLerp), handle.localPosition.z);
		handleLerp = Mathf.Min(1, handleLerp + ControlScript.fixedDelta * (!toasting ? 0.2f : 0.1f));
	}
	
	// OnTriggerEnter2D is called when another object touches the trigger
	public virtual void  OnTriggerEnter2D ( Collider2D trig  ){
		if(trig.gameObject.layer == 8 && !toasting && endTimer == 0)
		{
			toasting = true;
			person = trig.transform;
			((CharacterScript)person.GetComponent(typeof(CharacterScript))).toasting = true;
			toastTimer = 30;
			handleLerp = 0;
		}
	}
}
