/*
 * While disconnected, nudges the body's x velocity toward speed * 10 with a ±100 force each step;
 * Main and TrackScript set speed.
 */
using UnityEngine;

[System.Serializable]
public class TrainScript : MonoBehaviour
{
	public float speed;
	public bool connected = true;
	
	public virtual void  FixedUpdate (){
		if(!connected)
		{
			if(rigidbody2D.velocity.x > speed * 10)
				rigidbody2D.AddForce(new Vector2(-100, 0));
			if(rigidbody2D.velocity.x < speed * 10)
				rigidbody2D.AddForce(new Vector2(100, 0));
		}
	}
	
	public virtual void Main(){
		speed = ControlScript.trainSpeedStatic;
	}
}
