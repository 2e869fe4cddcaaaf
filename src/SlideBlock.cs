/*
 * Pauses the block's looping sound during a pause and destroys the block once life, reduced by
 * ControlScript.fixedDelta each physics step, reaches zero.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SlideBlock : MonoBehaviour
{
    public GameObject disableParticle;
    [NonSerialized]
    public float life;
    public AudioSource snd;
    public SlideBlock()
    {
        // Infinite by default, so the block lasts until other code assigns a finite life.
        life = Mathf.Infinity;
    }
    public void Update()
    {
        if (ControlScript.paused)
        {
            if (snd.isPlaying) snd.Pause();
        }else if (!snd.isPlaying) snd.Play();
    }

    public void FixedUpdate()
    {
        disableParticle.SetActive(ConstantScript.moreParticles);
        life -= ControlScript.fixedDelta;
        if (life <= 0) {
            GameObject.Destroy(gameObject);
        }
    }
}
