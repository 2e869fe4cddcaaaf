/*
 * Plays landing, sliding and splash sounds for a block and keeps a dust animation behind it while
 * it slides on ground. Grounding comes from a thin overlap box under the block each frame,
 * compared with the previous frame to detect landings. Liquid triggers set a water flag that mutes
 * the landing sound.
 */
using System;
using UnityEngine;

[System.Serializable]
public class StoneBlock : MonoBehaviour
{
    public AudioSource slideSnd;
    public AudioSource landSnd;
    public AudioClip landClip;
    public AudioClip splashClip;
    public Transform slideDust;
    private bool grounded;
    private bool wasGrounded;
    public LayerMask groundMask;
    private Collider2D groundCol;
    private bool water;
    public void Update()
    {
        wasGrounded = grounded;
        // The probe is 4.8 units wide and lies from 0.1 to 0.2 below the pivot.
        groundCol = Physics2D.OverlapArea(new Vector2(transform.position.x - 2.4f, transform.position.y - 0.1f), new Vector2(transform.position.x + 2.4f, transform.position.y - 0.2f), groundMask);
        grounded = groundCol!=null;
        if (grounded && !wasGrounded && !water) {
            landSnd.clip = landClip;
            landSnd.Play();
            landSnd.pitch = 0.8f * Time.timeScale;
        }
        if (!(Mathf.Abs(rigidbody2D.velocity.x) <= 0.1f) && grounded)
        {
            if (!slideSnd.isPlaying) slideSnd.Play();
            else
            {
                // At |vx| 5, volume is 0.5 and pitch 1.0; from |vx| 10 they top out at 1 and 1.5.
                slideSnd.volume = Mathf.Clamp01(Mathf.Abs(rigidbody2D.velocity.x) * 0.1f);
                slideSnd.pitch = (0.5f + slideSnd.volume) * Time.timeScale;
            }
        }
        else
        {
            slideSnd.Stop();
        }
        if (slideSnd.isPlaying && grounded) {
            slideDust.gameObject.SetActive(true);
            // Frame 7 ends a dust cycle. The puff restarts there, 2.5 units behind the block and
            // flipped to match its motion.
            if (slideDust.GetComponent<AnimateSprite>().spriteIndex == 7) {
                slideDust.GetComponent<AnimateSprite>().spriteIndex = 0;
                slideDust.position = transform.position - new Vector3(2.5f * Mathf.Sign(rigidbody2D.velocity.x), 0, 0);
                var x = Mathf.Sign(rigidbody2D.velocity.x);
                var scale = slideDust.localScale;
                scale.x = x;
                slideDust.localScale = scale;
            }
        } else if (slideDust.GetComponent<AnimateSprite>().spriteIndex == 7) slideDust.gameObject.SetActive(false);
    }

    public void OnTriggerEnter2D(Collider2D trig)
    {
        // Layer 4 counts as liquid regardless of tag; layers 14 and 15 count only with the syrup
        // or butter tag.
        if (trig.gameObject.layer == 4 || (trig.gameObject.layer == 14 && trig.tag == "syrup") || (trig.gameObject.layer == 15 && trig.tag == "butter"))
        {
            water = true;
            landSnd.clip= splashClip;
            landSnd.Play();
            landSnd.pitch = 0.8f * Time.timeScale;
        }
    }

    public void OnTriggerExit2D(Collider2D trig)
    {
        if (trig.gameObject.layer == 4 || (trig.gameObject.layer == 14 && trig.tag == "syrup") || (trig.gameObject.layer == 15 && trig.tag == "butter"))
        {
            water = false;
            landSnd.clip = landClip;
        }

    }
    public void Main() {
        // Detached so the dust stays where it is placed instead of moving with the block.
        slideDust.parent = null;
    }
    
}
