/*
 * Drives a SliderJoint2D crusher either on a sine timer (autoCrush) or on request through
 * wantCrushTime, and plays sounds and particles when its travel stops or starts. FixedUpdate sets
 * the motor speed, tracks vertical motion and clears cancel. OnCollisionEnter2D sets cancel when
 * it touches a grounded player who is in syrup or burning, and cancel holds the motor at +5000.
 */
using System;
using UnityEngine;

[Serializable]
public class CrusherScript : MonoBehaviour
{
    private CharacterScript playerScript;
    [NonSerialized]
    public bool done;
    [NonSerialized]
    public bool cancel;
    private float upTime;
    private int dir;
    private int dirPrev;
    public AudioClip downClip;
    public AudioClip upClip;
    public ParticleSystem particlesLeft;
    public ParticleSystem particlesRight;
    public float speed;
    public float startDelay;
    public bool autoCrush;
    [NonSerialized]
    public float wantCrushTime;

    public CrusherScript()
    {
        speed = 2;
        autoCrush = true;
    }

    public virtual void FixedUpdate()
    {
        if (ControlScript.playerStatic)
        {
            playerScript = (CharacterScript) ControlScript.playerStatic.GetComponent(typeof(CharacterScript));
            if (playerScript.dead) done = true;
        }

        wantCrushTime = Mathf.Max(0, wantCrushTime - ControlScript.fixedDelta);
        if (autoCrush)
        {
            // Reads as: positive phase, or negative phase while not done, or cancel. In the
            // negative phase after done, with no cancel, the motor keeps its last speed.
            if (Mathf.Sign(Mathf.Sin((Time.time + startDelay)*speed)) == 1 || (Mathf.Sign(Mathf.Sin((Time.time + startDelay)*speed)) == -1 && !done || cancel))
            {
                var motorSpeed = !cancel ? Mathf.Sign(Mathf.Sin((Time.time + startDelay)*speed))*5000 : 5000;
                var motor = ((SliderJoint2D) GetComponent(typeof(SliderJoint2D))).motor;
                motor.motorSpeed = motorSpeed;
                ((SliderJoint2D) GetComponent(typeof(SliderJoint2D))).motor = motor;
            }
        }
        else
        {
            var motorSpeed2 = wantCrushTime <= 0 || cancel ? 5000 : -5000;
            var motor2 = ((SliderJoint2D) GetComponent(typeof(SliderJoint2D))).motor;
            motor2.motorSpeed = motorSpeed2;
            ((SliderJoint2D) GetComponent(typeof(SliderJoint2D))).motor = motor2;
        }

        dirPrev = dir;
        // Rounding drops small jitter, so dir is -1, 0 or 1. A change from -1 to 0 means travel in
        // -y just stopped, and 0 to 1 means travel in +y just began.
        dir = Math.Sign(Mathf.Round(rigidbody2D.velocity.y));
        if (dir == 0 && dirPrev == -1)
        {
            ((AudioSource) GetComponent(typeof(AudioSource))).clip = downClip;
            ((AudioSource) GetComponent(typeof(AudioSource))).Play();
            ((AudioSource) GetComponent(typeof(AudioSource))).pitch = Time.timeScale;
            if (ConstantScript.moreParticles)
            {
                particlesRight.Play();
                particlesLeft.Play();
            }
        }

        // The start sound is skipped during the first second after level load.
        if (dir == 1 && dirPrev == 0 && !(Time.timeSinceLevelLoad <= 1))
        {
            ((AudioSource) GetComponent(typeof(AudioSource))).clip = upClip;
            ((AudioSource) GetComponent(typeof(AudioSource))).Play();
            ((AudioSource) GetComponent(typeof(AudioSource))).pitch = Time.timeScale;
        }

        if (autoCrush)
        {
            if (Mathf.Sign(Mathf.Sin((Time.time + startDelay)*speed)) == 1)
            {
                upTime += ControlScript.fixedDelta;
                // Cancel lasts until the positive phase has run for over 100 fixedDelta units; the
                // negative phase resets this count.
                if (upTime > 100) cancel = false;
            }
            else upTime = 0;
        }
        else if (wantCrushTime == 0) cancel = false;
    }

    public virtual void OnCollisionEnter2D(Collision2D col)
    {
        var arr = col.contacts;
        for (var i = 0; i < arr.Length; i++)
        {
            var point = arr[i];
            if (point.collider.gameObject.layer == 8)
            {
                CharacterScript playerScript = null;
                playerScript = (CharacterScript) point.collider.GetComponent(typeof(CharacterScript));
                if (playerScript.syrupState > 1 || playerScript.burnState > 0)
                {
                    if (playerScript.grounded || playerScript.wasGrounded)
                    {
                        // The sine phase is checked here in both modes.
                        if (Mathf.Sign(Mathf.Sin((Time.time + startDelay)*speed)) == 1) cancel = true;
                    }
                }
            }
        }
    }

    public virtual void Main()
    {
    }
}
