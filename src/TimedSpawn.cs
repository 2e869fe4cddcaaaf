/*
 * Spawns copies of obj on a timer. After an initial delay, frequency counts down by
 * ControlScript.fixedDelta each physics step, and at zero a copy appears that falls at gravity
 * speed. With bake on, Start also places copies below the spawner down to the fall limit, as if
 * the spawner had already been running.
 */
using UnityEngine;

[System.Serializable]
public class TimedSpawn : MonoBehaviour
{
	public GameObject obj;
	public float frequency = 100;
	float startFrequency;
	public float delay = 0;
	public bool bake = false;
	public bool randomFrequency = false;
	public bool randomDelay = false;
	
	// Use this for initialization
	public virtual void Start ()
	{
		// Saved before randomizing, so only the first interval is randomized; after the first
		// spawn, frequency resets to this value.
		startFrequency = frequency;
		
		if(randomFrequency)
			frequency = frequency + Random.Range(-frequency * 0.5f, frequency * 0.5f);
		
		if(randomDelay)
			delay = Random.Range(0, frequency);
		
		if(bake)
		{
			GameObject bakedObj = null;
			
			// i counts intervals already elapsed. For example, y 0, fall limit -1000, frequency
			// 100 and delay 0 give i = 0..9, and each copy is offset by (-frequency + gravity.y) *
			// i.
			for(float i = -delay / frequency; i < (ControlScript.fallLimitStatic - transform.position.y) / -frequency; i++)
			{
				bakedObj = (GameObject)Instantiate(obj, transform.position + new Vector3(0, (-frequency + Physics2D.gravity.y) * i, 0), transform.rotation);
				
				bakedObj.rigidbody2D.velocity = new Vector2(bakedObj.rigidbody2D.velocity.x, Physics2D.gravity.y);
			}
		}
	}
	
	public virtual void FixedUpdate ()
	{
		if(delay > 0)
			delay = Mathf.Max(0, delay - ControlScript.fixedDelta);
		else
		{
			frequency = Mathf.Max(0, frequency - ControlScript.fixedDelta);
			if(frequency == 0)
			{
				frequency = startFrequency;
				
				GameObject thisObj = null;
				thisObj = (GameObject)Instantiate(obj, transform.position, transform.rotation);
				if(thisObj.rigidbody2D)
					thisObj.rigidbody2D.velocity = new Vector2(thisObj.rigidbody2D.velocity.x, Physics2D.gravity.y);
				if(transform.parent)
					thisObj.transform.parent = transform.parent;
			}
		}
	}
}
