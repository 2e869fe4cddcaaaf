/*
 * Plays one of three clips on the object's AudioSource. Each call replaces the current clip, so a
 * new sound cuts off the previous one.
 */
using System;
using UnityEngine;

[Serializable]
public class MutantAnimScript : MonoBehaviour
{
	public AudioClip openClip;

	public AudioClip jumpClip;

	public AudioClip landClip;

	public virtual void PlayOpenSnd()
	{
		((AudioSource)GetComponent(typeof(AudioSource))).clip = openClip;
		((AudioSource)GetComponent(typeof(AudioSource))).Play();
		((AudioSource)GetComponent(typeof(AudioSource))).pitch = Time.timeScale;
	}

	public virtual void PlayJumpSnd()
	{
		((AudioSource)GetComponent(typeof(AudioSource))).clip = jumpClip;
		((AudioSource)GetComponent(typeof(AudioSource))).Play();
		((AudioSource)GetComponent(typeof(AudioSource))).pitch = Time.timeScale;
	}

	public virtual void PlayLandSnd()
	{
		((AudioSource)GetComponent(typeof(AudioSource))).clip = landClip;
		((AudioSource)GetComponent(typeof(AudioSource))).Play();
		((AudioSource)GetComponent(typeof(AudioSource))).pitch = Time.timeScale;
	}

	public virtual void Main()
	{
	}
}
