/*
 * A hazard that waits out a start delay, shakes, thrusts along a direction, holds, then slowly
 * retracts and repeats. FixedUpdate runs this cycle through pauseTime, stabTime and stabLerp, all
 * advanced by ControlScript.fixedDelta, and plays a looping shake clip and a one-shot stab clip
 * through one AudioSource.
 */
using System;
using UnityEngine;

[Serializable]
public class KnifeStab : MonoBehaviour
{
	private float fixedDelta = default(float);

	public float distance = 10f;

	/// <summary>
	/// Counts down to zero before the cycle starts, giving each instance its own start offset.
	/// </summary>
	public float delay = default(float);

	public float pauseTimeSet = 300f;

	private float pauseTime = default(float);

	private Vector3 startPos = default(Vector3);

	public Vector2 direction = default(Vector2);

	private float stabLerp = default(float);

	private float stabTime = default(float);

	public AudioClip shakeClip;

	public AudioClip stabClip;

	private AudioSource snd;

	public virtual void Start()
	{
		pauseTime = pauseTimeSet;
		startPos = transform.position;
	}

	/// <summary>
	/// Only the looping shake clip is paused here, while ControlScript.paused is set.
	/// </summary>
	public virtual void Update()
	{
		if (ControlScript.paused && (bool)snd.loop)
		{
			snd.Pause();
		}
	}

	public virtual void FixedUpdate()
	{
		fixedDelta = ControlScript.fixedDelta;
		delay = Mathf.Max(0, delay - fixedDelta);
		if (delay == 0f)
		{
			if (pauseTime == 0f)
			{
				stabTime += fixedDelta;
				// stabLerp rises 0.1 per unit, reaching 1 after 10 units, then holds until
				// stabTime passes 200.
				if (!(stabTime >= 100f))
				{
					stabLerp = Mathf.Min(1f, stabLerp + 0.1f * fixedDelta);
					if ((!snd.isPlaying || snd.clip != stabClip) && !(stabLerp >= 1f))
					{
						snd.clip = stabClip;
						snd.loop = false;
						snd.Play();
						snd.pitch = Time.timeScale;
					}
				}
				else if (!(stabTime <= 200f))
				{
					// Retracting at 0.01 per unit takes 100 units, after which the wait begins
					// again.
					stabLerp = Mathf.Max(0, stabLerp - 0.01f * fixedDelta);
					if (stabLerp == 0f)
					{
						pauseTime = pauseTimeSet;
						stabTime = 0f;
					}
				}
				transform.position = Vector3.Lerp(startPos, new Vector3(startPos.x + direction.x * distance, startPos.y + direction.y * distance, startPos.z), stabLerp);
			}
			else
			{
				pauseTime = Mathf.Max(0, pauseTime - fixedDelta);
				if (!(pauseTime >= 100f))
				{
					if ((!snd.isPlaying || snd.clip != shakeClip) && !ControlScript.paused)
					{
						snd.clip = shakeClip;
						snd.loop = true;
						snd.Play();
						snd.pitch = Time.timeScale;
					}
					// Shake amplitude comes from direction's length alone, not distance.
					transform.position = new Vector3(startPos.x + Mathf.Sin(pauseTime) * direction.x, startPos.y + Mathf.Sin(pauseTime) * direction.y, startPos.z);
				}
			}
		}
	}

	public virtual void Main()
	{
		// Update and FixedUpdate play sound through this AudioSource.
		snd = (AudioSource)GetComponent(typeof(AudioSource));
	}
}
