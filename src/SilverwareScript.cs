/*
 * Drives a falling utensil that stabs characters it touches. After SilverwareScript1 reports a
 * solid hit, the utensil spins back upward with a spark until it is removed. Main must run first
 * to set the spin rate and the start height used for the removal check. OnTriggerEnter2D picks one
 * reaction per character state, and done stops further reactions after a blocked hit.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SilverwareScript : MonoBehaviour
{
    /// <summary>
    /// Set by SilverwareScript1 on its first collision; it switches Update from falling to spinning
    /// upward.
    /// </summary>
    [NonSerialized]
    public bool spin;
    private float rand0;
    private float rand1;
    private float startPos;
    public GameObject spark;
    public ParticleSystem sparkParticles;
    private bool done;
    public AudioClip stabClip;
    public AudioClip stabWetClip;
    public AudioClip stabToastClip;
    public AudioSource whooshSnd;
    public AudioClip splashClip;
    public void Update()
    {
        if (spin)          
        {
            var angles = transform.eulerAngles;
            angles.z = transform.eulerAngles.z + rand0 * ControlScript.delta;
            transform.eulerAngles = angles;
            // Constant upward push; SilverwareScript1 has zeroed gravity, so the utensil keeps
            // rising.
            GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 100));
            whooshSnd.Stop();
            // Shows the spark while its animation is before frame 13 and hides it at frame 13.
            if (!spark.activeSelf && spark.GetComponent<AnimateSprite>().spriteIndex < 13)
            {
                spark.SetActive(true);
            }
            else if (spark.GetComponent<AnimateSprite>().spriteIndex == 13)
            {
                spark.SetActive(false);
            }
        } else if (ControlScript.mixing)
        {
            whooshSnd.Stop();
        }else if (!whooshSnd.isPlaying)
        {
            whooshSnd.Play();
        }
        // Removed once it has risen 50 units above its start after a hit (gravityScale 0), or has
        // fallen below the shared fall limit. A character joined to it by the stab joint is
        // destroyed with it.
        if ((GetComponent<Rigidbody2D>().gravityScale == 0 && transform.position.y > startPos + 50) || transform.position.y<ControlScript.fallLimitStatic)
        {
            if (GetComponent<DistanceJoint2D>() && GetComponent<DistanceJoint2D>().connectedBody)
            GameObject.Destroy(GetComponent<DistanceJoint2D>().connectedBody.gameObject);
            GameObject.Destroy(this.gameObject);
        }
        whooshSnd.pitch = Time.timeScale;
    }

    public void OnTriggerEnter2D(Collider2D trig)
    {
        // Layer 8 objects are treated as characters and are expected to carry a CharacterScript; a
        // spinning utensil ignores them.
        if (trig.gameObject.layer == 8 && !done &&  !spin && !trig.GetComponent<CharacterScript>().dead)
        {
          // An unprotected character dies and is pinned by a zero-length distance joint anchored
          // at its position in the utensil's local space. The wet clip plays if it is
          // syrup-coated, butter-soaked or in water.
          if (trig.GetComponent<CharacterScript>().syrupState<2 && trig.GetComponent<CharacterScript>().burnState == 0)
            {
                trig.GetComponent<CharacterScript>().Die(2);
                trig.GetComponent<CharacterScript>().stabber = transform;
                gameObject.AddComponent<DistanceJoint2D>();
                GetComponent<DistanceJoint2D>().connectedBody = trig.rigidbody2D;
                GetComponent<DistanceJoint2D>().distance = 0;
                GetComponent<DistanceJoint2D>().anchor=new Vector2(transform.InverseTransformPoint(trig.transform.position).x, transform.InverseTransformPoint(trig.transform.position).y);

                GetComponent<AudioSource>().clip = (trig.GetComponent<CharacterScript>().syrupState == 1 || trig.GetComponent<CharacterScript>().butterSoaked || trig.GetComponent<CharacterScript>().waterState > 0) ? stabWetClip : stabClip;
                GetComponent<AudioSource>().Play();
                GetComponent<AudioSource>().pitch = Time.timeScale;
            }else if (trig.GetComponent<CharacterScript>().syrupState > 1)
            {
                // Hardened syrup (state 2 or more) cracks instead, and done ends further hits.
                trig.GetComponent<CharacterScript>().syrupCrack = 3; 
                // Takes the smaller of the two y speeds: if the utensil falls at -8 and the
                // character at -3, the character is pushed to -8.
                var y = Mathf.Min(trig.rigidbody2D.velocity.y, rigidbody2D.velocity.y);
                var velocity = trig.rigidbody2D.velocity;
                velocity.y = y;
                trig.rigidbody2D.velocity = velocity;
                done = true;
            }else if (trig.GetComponent<CharacterScript>().burnState > 0)
            {
                if (trig.GetComponent<CharacterScript>().burnState == 3)
                {
                    if (!trig.GetComponent<CharacterScript>().dustParticles.isPlaying) trig.GetComponent<CharacterScript>().dustParticles.Play();
                }
                else
                    trig.GetComponent<CharacterScript>().toastParticles.Play();
                var y = Mathf.Min(trig.rigidbody2D.velocity.y, rigidbody2D.velocity.y);
                var velocity = trig.rigidbody2D.velocity;
                velocity.y = y;
                trig.rigidbody2D.velocity = velocity;
                // Each blocked hit removes one burn level, floored at 0. While onFire, neither the
                // level nor done changes, so later triggers can hit again.
                if (!trig.GetComponent<CharacterScript>().onFire)
                {
                    trig.GetComponent<CharacterScript>().burnState = Mathf.Max(trig.GetComponent<CharacterScript>().burnState - 1, 0);
                    done = true;
                }
                if (!GetComponent<AudioSource>().isPlaying) {
                    GetComponent<AudioSource>().clip = stabToastClip;
                    GetComponent<AudioSource>().Play();
                GetComponent<AudioSource>().pitch = Time.timeScale;
                }

            }
            
        }
        // Layers 4, 14 and 15 give a lower-pitched splash, independent of the character branch
        // above.
        if (trig.gameObject.layer == 4 || trig.gameObject.layer == 14 || trig.gameObject.layer == 15)
        {
            GetComponent<AudioSource>().clip = splashClip;
            GetComponent<AudioSource>().Play();
            GetComponent<AudioSource>().pitch = Time.timeScale*0.8f;
        }
    }

    public void OnDestroy(){
        // SilverwareScript1 may have unparented the spark, so it is destroyed here too.
        UnityEngine.Object.Destroy(spark);
    }
    public void Main()
    {
        rand0 = UnityEngine.Random.Range(-0.2f, 0.2f);
        rand1 = UnityEngine.Random.Range(-0.2f, 0.2f);
        startPos = transform.position.y;
    }

}
