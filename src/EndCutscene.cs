/*
 * Plays cutscene sounds and effects on request. Each Play method swaps its clip into the object's
 * single AudioSource, so starting one cuts off any clip still playing. PlayEndSong instead starts
 * the separately assigned endMusic source.
 */
using System;
using UnityEngine;

[Serializable]
public class EndCutscene : MonoBehaviour
{
    public AudioClip jumpClip;
    public AudioClip landClip;
    public AudioClip ripClip;
    public ParticleSystem particles;
    public AudioClip ingredientClip;
    public AudioSource endMusic;

    /// <summary>
    /// The pitch is set after Play to the current Time.timeScale, so slowed time lowers the sound;
    /// the other clip methods do the same.
    /// </summary>
    public virtual void PlayJumpSnd()
    {
        ((AudioSource) GetComponent(typeof(AudioSource))).clip = jumpClip;
        ((AudioSource) GetComponent(typeof(AudioSource))).Play();
        ((AudioSource) GetComponent(typeof(AudioSource))).pitch = Time.timeScale;
    }

    public virtual void PlayLandSnd()
    {
        ((AudioSource) GetComponent(typeof(AudioSource))).clip = landClip;
        ((AudioSource) GetComponent(typeof(AudioSource))).Play();
        ((AudioSource) GetComponent(typeof(AudioSource))).pitch = Time.timeScale;
    }

    public virtual void PlayRipSnd()
    {
        ((AudioSource) GetComponent(typeof(AudioSource))).clip = ripClip;
        ((AudioSource) GetComponent(typeof(AudioSource))).Play();
        ((AudioSource) GetComponent(typeof(AudioSource))).pitch = Time.timeScale;
    }

    public virtual void PlayIngredient()
    {
        ((AudioSource) GetComponent(typeof(AudioSource))).clip = ingredientClip;
        ((AudioSource) GetComponent(typeof(AudioSource))).Play();
        ((AudioSource) GetComponent(typeof(AudioSource))).pitch = Time.timeScale;
        // Bursts the particle system along with the clip.
        particles.Play();
    }

    public virtual void PlayEndSong()
    {
        endMusic.Play();
    }

    public virtual void Main()
    {
    }
}
