/*
 * Plays footstep and sprint sounds through this object's AudioSource. Each call swaps the clip and
 * matches pitch to timeScale, so steps slow down with the game.
 */
using UnityEngine;

[System.Serializable]
public class WaffleCharnelCutscene : MonoBehaviour
{
	public AudioClip stepClip;
	public AudioClip stepSprintClip;
	
	public virtual void PlayStepSnd(){
		((AudioSource)GetComponent(typeof(AudioSource))).clip = stepClip;
		((AudioSource)GetComponent(typeof(AudioSource))).Play();
		((AudioSource)GetComponent(typeof(AudioSource))).pitch = Time.timeScale;
	}

	public virtual void PlaySprintSnd(){
		((AudioSource)GetComponent(typeof(AudioSource))).clip = stepSprintClip;
		((AudioSource)GetComponent(typeof(AudioSource))).Play();
		((AudioSource)GetComponent(typeof(AudioSource))).pitch = Time.timeScale;
	}
}
