/*
 * Starts a delayed crush when the player (layer 8) stands in this trigger. OnTriggerStay2D arms a
 * countdown, and FixedUpdate hands the crush to the linked CrusherScript by setting its
 * wantCrushTime when the countdown ends. A player whose waterState is nonzero only hears ewClip
 * and arms nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class CrushTrigger : MonoBehaviour
{
    public float crushDelay;
    /// <summary>
    /// -1 marks that no countdown is running; any other value is the ControlScript.fixedDelta units
    /// left before the crush.
    /// </summary>
    private float crushTime;
    public AudioClip yumClip;
    public AudioClip ewClip;
    public CrusherScript crusher;

    public CrushTrigger()
    {
        crushDelay = 30;
        crushTime = -1;
    }

    public virtual void FixedUpdate()
    {
        // Clamping at zero makes the countdown land exactly on 0 even when a step overshoots: 0.5
        // left minus a step of 1 gives 0.
        if (crushTime != -1) crushTime = Mathf.Max(0, crushTime - ControlScript.fixedDelta);
        if (crushTime == 0)
        {
            crusher.wantCrushTime = 100;
            crushTime = -1;
        }
    }

    public virtual void OnTriggerStay2D(Collider2D trig)
    {
        if (trig.gameObject.layer == 8 && !crusher.done && crushTime == -1 && crusher.wantCrushTime == 0)
        {
            if (((CharacterScript) trig.GetComponent(typeof(CharacterScript))).waterState == 0)
            {
                crushTime = crushDelay;
                if (!((AudioSource) GetComponent(typeof(AudioSource))).isPlaying)
                {
                    ((AudioSource) GetComponent(typeof(AudioSource))).clip = yumClip;
                    ((AudioSource) GetComponent(typeof(AudioSource))).Play();
                    ((AudioSource) GetComponent(typeof(AudioSource))).pitch = Time.timeScale;
                }
            }
            else if (!((AudioSource) GetComponent(typeof(AudioSource))).isPlaying)
            {
                ((AudioSource) GetComponent(typeof(AudioSource))).clip = ewClip;
                ((AudioSource) GetComponent(typeof(AudioSource))).Play();
                ((AudioSource) GetComponent(typeof(AudioSource))).pitch = Time.timeScale;
            }
        }
    }

    public virtual void Main()
    {
    }
}
