/*
 * Plays the five songSnds clips in order on one AudioSource. Clip n starts once the summed
 * ControlScript.delta passes n * 1000, but index 2 uses half of that, which is also 1000, so it
 * starts one step after index 1.
 */
using System;
using UnityEngine;

[Serializable]
public class HubIngredientSong : MonoBehaviour
{
    public AudioClip[] songSnds;
    private int played;
    private AudioSource snd;
    private float songTime;

    public virtual void FixedUpdate()
    {
        if (played < 5)
        {
            songTime += ControlScript.delta;
            if (!(songTime <= played*1000*(played != 2 ? 1 : 0.5f)))
            {
                snd.clip = songSnds[played];
                snd.Play();
                snd.pitch = Time.timeScale;
                played++;
            }
        }
    }

    public virtual void Main()
    {
        snd = (AudioSource) GetComponent(typeof(AudioSource));
    }
}
