/*
 * Emits sparks and a scraping sound while the body moves at 1 unit per second or faster
 * horizontally, and stops both below that.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SliderScript : MonoBehaviour
{
    public ParticleSystem sparks;
    public AudioSource snd;
    public void Update()
    {
        if (Mathf.Abs(rigidbody2D.velocity.x) >= 1)
        {
            if (!sparks.isPlaying)
            {
                sparks.Play();
            }
            if (!snd.isPlaying && !ControlScript.paused) {
                snd.Play();
            }
            else if (snd.isPlaying) {
                // At |vx| = 21, pitch is 20 × 0.05 = 1, and volume 20 × 0.1 clamps to 1; at
                // exactly 1 the sound is silent.
                snd.pitch = Mathf.Clamp((Mathf.Abs(rigidbody2D.velocity.x) - 1) * 0.05f,0.5f,1.5f) * Time.timeScale;
                snd.volume = Mathf.Clamp01((Mathf.Abs(rigidbody2D.velocity.x) - 1) * 0.1f);
            }
            sparks.emissionRate = Mathf.Min(30, Mathf.Abs(rigidbody2D.velocity.x));
            // Turns the sparks 90 degrees against the direction of travel.
            var x = 90 * -Mathf.Sign(rigidbody2D.velocity.x);
            var angles = sparks.transform.localEulerAngles;
            angles.y = x;
            sparks.transform.localEulerAngles = angles;
        }
        else
        {
            sparks.Stop();
            snd.Stop();
        }
        // Pausing overrides the Play call above in the same frame.
        if (ControlScript.paused) snd.Pause();
    }


    public void Main() {
        snd = GetComponent<AudioSource>();
    }
}
