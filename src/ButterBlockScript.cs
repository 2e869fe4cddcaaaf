/*
 * Controls a butter block that can slide, melt or explode. Update probes a thin strip under the
 * block for ground and then runs one of three branches. Melting squashes the block and grows its
 * butter pool until the block is destroyed. Exploding inflates the block, detaches and fires its
 * effects, pushes or kills a nearby player, and destroys the block. Otherwise the block plays
 * landing and sliding sounds and dust. The trigger and collision callbacks set the explode,
 * melting and water flags that choose the branch, and explode takes precedence over melting.
 */
using System;

using UnityEngine;


[Serializable]
public class ButterBlockScript :
  MonoBehaviour
{
    public virtual void Update()
    {
        // The previous value is kept so that landing is detected as a false-to-true change at 423.
        this.wasGrounded = this.grounded;
        // The probe box is 4.8 units wide and lies between 0.1 and 0.2 below the pivot.
        this.groundCol = Physics2D.OverlapArea(new Vector2(this.transform.position.x - 2.4f, this.transform.position.y - 0.1f), new Vector2(this.transform.position.x + 2.4f, this.transform.position.y - 0.2f), this.groundMask);
        this.grounded = this.groundCol;
        if ((bool) (this.melting && !this.explode))
        {
            // meltState rises 0.001 per delta unit, so a full melt takes 1000 units.
            this.meltState = Mathf.Min((float) 1, this.meltState + 0.001f * ControlScript.delta);
            // Example: meltState 0.25 gives x 1.5 and y 0.75; at 0.5, x caps at 1.99 and y is 0.5.
            float s1 = Mathf.Min(1.99f, 1 + this.meltState * 2);
            Vector3 v1 = this.transform.localScale;
            v1.x = s1;
            this.transform.localScale = v1;
            float s2 = 1 - this.meltState;
            Vector3 v2 = this.transform.localScale;
            v2.y = s2;
            this.transform.localScale = v2;
            butterPool.gameObject.SetActive(true);
            float s = this.meltState;
            Vector3 v = this.butterPool.localScale;
            v.y = s;
            this.butterPool.localScale = v;
            this.slideSnd.Stop();
            this.slideDust.gameObject.SetActive(false);
            // Min clamps meltState to exactly 1, so this equality is reached.
            if (this.meltState == 1)
            {
                UnityEngine.Object.Destroy(this.gameObject);
            }
        }
        else if (this.explode)
        {
            // The scale grows 5% per Update, or 10% when vsyncOn. Starting from 1, it passes 1.5
            // after 9 updates (1.05^9 ≈ 1.55) or 5 updates (1.1^5 ≈ 1.61).
            this.transform.localScale = this.transform.localScale * (!ConstantScript.vsyncOn ? 1.05f : 1.1f);
            this.slideDust.gameObject.SetActive(false);
            if (!(this.transform.localScale.x <= 1.5f))
            {
                // The sound and particles are unparented so they outlive the Destroy at 418.
                this.explodeSnd.transform.parent = null;
                if (!this.explodeSnd.isPlaying)
                {
                    this.explodeSnd.Play();
                    this.explodeSnd.pitch = Time.timeScale;
                }

                this.explodeParticles.transform.parent = null;
                this.explodeParticles.Play();
                this.explodeParticles2.transform.parent = null;
                this.explodeParticles2.Play();
                if ((bool) ConstantScript.moreParticles)
                {
                    this.explodeParticles3.transform.parent = null;
                    this.explodeParticles3.Play();
                    this.explodeParticles4.transform.parent = null;
                    this.explodeParticles4.Play();
                }

                if ((bool) ControlScript.playerStatic)
                {
                    // The player must be within sqrt(500) ≈ 22.4 units, active and non-kinematic,
                    // with no explodeMask collider on the line from 2.5 above the block.
                    if (!((ControlScript.playerStatic.position - this.transform.position).sqrMagnitude >= 500))
                    {
                        if ((bool) (ControlScript.playerStatic.gameObject.activeSelf && !ControlScript.playerStatic.rigidbody2D.isKinematic))
                        {
                            if (!Physics2D.Linecast(this.transform.position + new Vector3(0, 2.5f, 0), ControlScript.playerStatic.position, this.explodeMask))
                            {
                                // When syrupState is above 1, syrupCrack is set to 3 and the push
                                // is skipped.
                                if (((CharacterScript) ControlScript.playerStatic.GetComponent(typeof(CharacterScript))).syrupState > 1)
                                {
                                    ((CharacterScript) ControlScript.playerStatic.GetComponent(typeof(CharacterScript))).syrupCrack = 3;
                                }
                                else
                                {
                                    // The force is the raw offset times 500, so a farther player
                                    // within range is pushed harder. Within sqrt(200) ≈ 14.1 units
                                    // the velocity is overwritten with offset*100 and Die(0) is
                                    // called.
                                    ControlScript.playerStatic.rigidbody2D.AddForce(new Vector2((ControlScript.playerStatic.position - this.transform.position).x, (ControlScript.playerStatic.position - this.transform.position).y) * 500);
                                    if ((bool) (!((ControlScript.playerStatic.position - this.transform.position).sqrMagnitude >= 200)))
                                    {
                                        ControlScript.playerStatic.rigidbody2D.velocity = new Vector2((ControlScript.playerStatic.position - this.transform.position).x, (ControlScript.playerStatic.position - this.transform.position).y) * 100;
                                        ((CharacterScript) ControlScript.playerStatic.GetComponent(typeof(CharacterScript))).Die(0);
                                    }
                                }
                            }
                        }
                    }
                }

                UnityEngine.Object.Destroy(this.gameObject);
            }
        }
        else
        {
            // The landing sound and particles play only on the first grounded Update and not while
            // inside a liquid trigger.
            if ((bool) (this.grounded && !this.wasGrounded && !this.water))
            {
                this.landSnd.clip = this.landClip;
                this.landSnd.Play();
                this.landSnd.pitch = 0.8f * Time.timeScale;
                this.landParticles.Play();
            }

            if ((bool) (!(Mathf.Abs(this.rigidbody2D.velocity.x) <= 0.1f) && this.grounded))
            {
                if (!this.slideSnd.isPlaying)
                {
                    this.slideSnd.Play();
                }
                else
                {
                    // Example: a speed of 5 gives volume 0.5 and pitch 1.0 times timeScale. These
                    // are adjusted only on updates after the sound has started.
                    this.slideSnd.volume = Mathf.Clamp01(Mathf.Abs(this.rigidbody2D.velocity.x) * 0.1f);
                    this.slideSnd.pitch = (0.5f + this.slideSnd.volume) * Time.timeScale;
                }
            }
            else
            {
                this.slideSnd.Stop();
            }

            if (this.slideSnd.isPlaying && this.grounded)
            {
                this.slideDust.gameObject.SetActive(true);
                // The dust puff restarts only when its animation index is 7. It is then moved 2.5
                // units behind the block and flipped to face the direction of motion.
                if (((AnimateSprite) this.slideDust.GetComponent(typeof(AnimateSprite))).spriteIndex == 7)
                {
                    ((AnimateSprite) this.slideDust.GetComponent(typeof(AnimateSprite))).spriteIndex = 0;
                    this.slideDust.position = this.transform.position - new Vector3(2.5f * Mathf.Sign(this.rigidbody2D.velocity.x), 0, 0);
                    float s = Mathf.Sign(this.rigidbody2D.velocity.x);
                    Vector3 v = this.slideDust.localScale;
                    v.x = s;
                    this.slideDust.localScale = v;
                }
            }
            else if (((AnimateSprite) this.slideDust.GetComponent(typeof(AnimateSprite))).spriteIndex == 7)
            {
                this.slideDust.gameObject.SetActive(false);
            }
        }
    }

    public virtual void OnCollisionEnter2D(Collision2D col)
    {
        // Contact with a CharacterScript whose onFire is set triggers the explosion.
        if (!this.explode)
        {
            foreach (ContactPoint2D c in col.contacts)
            {
                if ((bool) ((CharacterScript) c.collider.GetComponent(typeof(CharacterScript)) && ((CharacterScript) c.collider.GetComponent(typeof(CharacterScript))).onFire))
                {
                    this.explode = true;
                }
            }
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D trig)
    {
        // A burning ButterScript trigger or any layer-17 trigger also sets explode.
        if ((bool) ((ButterScript) trig.GetComponent(typeof(ButterScript)) && ((ButterScript) trig.GetComponent(typeof(ButterScript))).onFire))
        {
            this.explode = true;
        }

        if (trig.gameObject.layer == 17)
        {
            this.explode = true;
        }

        // Melting needs an assigned butterPool, because the melt branch scales it.
        if ((bool) (trig.tag == "melt butter" && !this.melting && !this.explode && this.butterPool))
        {
            this.melting = true;
            this.meltSnd.Play();
            this.meltSnd.pitch = Time.timeScale;
        }

        // Liquids are layer 4, syrup-tagged layer 14, and butter-tagged layer 15 other than this
        // block's own pool. Entering one sets water and plays the splash.
        if ((bool) (trig.gameObject.layer == 4 || (trig.gameObject.layer == 14 && trig.tag == "syrup" || trig.gameObject.layer == 15 && trig.tag == "butter" && trig.transform != this.butterPool)))
        {
            if (!this.explode)
            {
                this.water = true;
                this.landSnd.clip = this.splashClip;
                this.landSnd.Play();
                this.landSnd.pitch = 0.8f * Time.timeScale;
                this.landParticles.Play();
            }
        }
    }

    public virtual void OnTriggerExit2D(Collider2D trig)
    {
        // Leaving a liquid restores the land clip for the next landing.
        if ((bool) (trig.gameObject.layer == 4 || (trig.gameObject.layer == 14 && trig.tag == "syrup" || trig.gameObject.layer == 15 && trig.tag == "butter" && trig.transform != this.butterPool)))
        {
            this.water = false;
            this.landSnd.clip = this.landClip;
        }
    }

    public virtual void Main()
    {
        // The pool stays hidden until melting activates it.
        if ((bool) this.butterPool)
        {
            this.butterPool.gameObject.SetActive(false);
        }

        this.meltSnd = (AudioSource) this.GetComponent(typeof(AudioSource));
        // slideDust is unparented so it stays where it is placed instead of moving with the block.
        this.slideDust.parent = null;
    }

    private bool melting;

    private float meltState;

    public Transform butterPool;

    private AudioSource meltSnd;

    public AudioSource slideSnd;

    public AudioSource landSnd;

    public AudioSource explodeSnd;

    public AudioClip landClip;

    public AudioClip splashClip;

    public Transform slideDust;

    public ParticleSystem landParticles;

    public ParticleSystem explodeParticles;

    public ParticleSystem explodeParticles2;

    public ParticleSystem explodeParticles3;

    public ParticleSystem explodeParticles4;

    private bool grounded;

    private bool wasGrounded;

    public LayerMask groundMask;

    public LayerMask explodeMask;

    private Collider2D groundCol;

    private bool explode;

    private bool water;
}
