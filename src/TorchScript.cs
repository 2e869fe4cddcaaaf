/*
 * Cycles a flame trap through delay, idle, charge and burn. startDelay counts down with the flame
 * off, then timer alternates between offTime and onTime in fixedDelta units. During the last 100
 * units of off time the sprite frames advance and a rising charge sound plays. While on, the flame
 * and its collider are active and the flame's y scale grows to 1 with ±5% flicker; it shrinks back
 * and hides when off.
 */
using UnityEngine;

[System.Serializable]
public class TorchScript : MonoBehaviour
{
	public Sprite[] sprites;
	public GameObject flameCol;
	public Transform flame;
	
	public float offTime = 200;
	public float onTime = 100;
	/// <summary>
	/// Starts at 0, so the torch lights on the first step after startDelay reaches 0.
	/// </summary>
	float timer;
	bool on = false;
	float flameScale;
	/// <summary>
	/// Stays in 0..6 and is floored to pick a sprite, so sprites needs at least 7 entries.
	/// </summary>
	float spriteIndex;
	
	public float startDelay = 0;
	
	public AudioSource chargeSnd;
	public AudioSource flameSnd;
	public AudioSource burnStart;
	
	public virtual void FixedUpdate()
	{
		if(startDelay == 0)
		{
			if(on)
			{
				timer = Mathf.Max(timer - ControlScript.fixedDelta, 0);
				spriteIndex = 6;
				if(timer == 0)
				{
					on = false;
					timer = offTime;
					flameSnd.volume = 0;
					flameSnd.Stop();
				}
				else
					flameSnd.volume = Mathf.Min(0.7f, flameSnd.volume + ControlScript.fixedDelta * 0.1f);
				flameCol.SetActive(true);
				flame.gameObject.SetActive(true);
				// Grows by 0.1 per unit, so the flame is full size after 10 units; the random
				// factor below jitters only the y scale.
				flameScale = Mathf.Min(flameScale + ControlScript.fixedDelta * 0.1f, 1);
				
				float scale = (1 + Random.Range(-0.05f, 0.05f)) * flameScale;
				
				Vector3 scl = flame.localScale;
				scl.y = scale;
				flame.localScale = scl;
				
				if(!flameSnd.isPlaying)
					flameSnd.Play();
				
				chargeSnd.volume = 0;
				chargeSnd.Stop();
				
			}
			else
			{
				timer = Mathf.Max(timer - ControlScript.fixedDelta, 0);
				
				// Only the last 100 units of off time are the charge phase. With offTime 200, the
				// first 100 units only let the sprite fall back to frame 0.
				if(timer < 100)
				{
					spriteIndex = Mathf.Min(6, spriteIndex + ControlScript.fixedDelta * 0.1f);
					if(timer == 0)
					{
						on = true;
						timer = onTime;
						
						burnStart.Play();
						burnStart.pitch = 1.2f * Time.timeScale;
					}
					
					if(!chargeSnd.isPlaying)
						chargeSnd.Play();
					
					// Pitch rises linearly from 0.7 at timer 100 to 1.4 at timer 0, scaled by
					// timeScale.
					chargeSnd.pitch = (0.7f + (100 - timer) * 0.007f) * Time.timeScale;
					chargeSnd.volume = Mathf.Min(chargeSnd.volume + 0.05f * ControlScript.fixedDelta, 0.7f);
				}
				else
				{
					spriteIndex = Mathf.Max(0, spriteIndex - ControlScript.fixedDelta * 0.1f);
				}
				
				flameCol.SetActive(false);
				flameScale = Mathf.Max(flameScale - ControlScript.fixedDelta * 0.1f, 0);
				
				float scale = (1 + Random.Range(-0.05f, 0.05f)) * flameScale;
				
				Vector3 scl = flame.localScale;
				scl.y = scale;
				flame.localScale = scl;
				
				if(flameScale == 0)
					flame.gameObject.SetActive(false);
				
			}
		}
		else
		{
			startDelay = Mathf.Max(startDelay - ControlScript.fixedDelta, 0);
			flameCol.SetActive(false);
			flameScale = Mathf.Max(flameScale - ControlScript.fixedDelta * 0.1f, 0);
			
			float scale = (1 + Random.Range(-0.05f, 0.05f)) * flameScale;
			
			Vector3 scl = flame.localScale;
			scl.y = scale;
			flame.localScale = scl;
			
			if(flameScale == 0)
				flame.gameObject.SetActive(false);
			
			spriteIndex = 0;
		}
		
		((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).sprite = sprites[Mathf.FloorToInt(spriteIndex)];
	}
	
	public virtual void Update()
	{
		if(ControlScript.paused)
		{
			chargeSnd.Pause();
			flameSnd.Pause();
		}
	}
}
