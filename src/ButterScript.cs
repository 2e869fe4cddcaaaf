/*
 * Makes a butter pat burn when a burning character touches it. The trigger picks the flame sprite
 * nearest the contact, and FixedUpdate grows that flame and then spreads outward one sprite at a
 * time to each side. Once both sides finish, the butter shrinks vertically while the flames track
 * its top edge. When the butter reaches zero height the flames fade, revealObj is shown if
 * assigned, and both the flames and the butter are destroyed. Update pauses the burn sound on a
 * pause request.
 */
using System;

using UnityEngine;


[Serializable]
public class ButterScript :
  MonoBehaviour
{
    public virtual void Start()
    {
        // The flames are unparented so the shrinking butter does not scale them, and each starts
        // with zero height.
        foreach (Transform t1 in flameSprites)
        {
            t1.parent = null;
            int i = 0;
            Vector3 v = t1.localScale;
            v.y = i;
            t1.localScale = v;
        }
    }

    public virtual void FixedUpdate()
    {
        if ((bool) this.onFire)
        {
            if (this.allFlame)
            {
                // The height falls 0.002 per unit, so a scale of 1 lasts 500 units.
                float s1 = Mathf.Max(0, this.transform.localScale.y - 0.002f * ControlScript.fixedDelta);
                Vector3 v1 = this.transform.localScale;
                v1.y = s1;
                this.transform.localScale = v1;
                foreach (Transform t1 in this.flameSprites)
                {
                    // The flames sit on the top edge; at y scale 0.5 they are 1.2 units above the
                    // pivot.
                    float s = this.transform.position.y + 2.4f * this.transform.localScale.y;
                    Vector3 v = t1.position;
                    v.y = s;
                    t1.position = v;
                }

                // Max clamps the height to exactly 0, so this test is reached.
                if (this.transform.localScale.y == 0)
                {
                    this.done = true;
                }

                if ((bool) this.done)
                {
                    // The flames fade at 0.02 per unit, taking 50 units from 1.
                    this.flameScale = Mathf.Max((float) 0, this.flameScale - 0.02f * ControlScript.fixedDelta);
                    if (this.flameScale == 0)
                    {
                        if ((bool) this.revealObj)
                        {
                            this.revealObj.SetActive(true);
                        }

                        // The flames are no longer children, so they must be destroyed separately
                        // from the butter.
                        foreach (Transform t2 in this.flameSprites)
                        {
                            UnityEngine.Object.Destroy(((Component) t2).gameObject);
                        }

                        UnityEngine.Object.Destroy(((Component) this).gameObject);
                    }
                }

                for (int i = 0; (bool) (i < flameSprites.Length); i++)
                {
                    // The flicker is ±10% of flameScale, at a per-sprite rate of 15 to 19 taken
                    // from i % 5.
                    float s2 = this.flameScale + Mathf.Sin(Time.time * (15 + i % 5)) * 0.1f * this.flameScale;
                    Vector3 v2 = this.flameSprites[i].localScale;
                    v2.y = s2;
                    this.flameSprites[i].localScale = v2;
                }
            }
            else
            {
                // Spreading waits until the starting flame reaches full height, growing 0.1 per
                // unit.
                if (!(this.flameSprites[this.startFlame].localScale.y >= 1))
                {
                    float s1 = Mathf.Min(1, this.flameSprites[this.startFlame].localScale.y + 0.1f * ControlScript.fixedDelta);
                    Vector3 v1 = this.flameSprites[this.startFlame].localScale;
                    v1.y = s1;
                    this.flameSprites[this.startFlame].localScale = v1;
                }
                else
                {
                    // The right frontier advances while index+2 < Length, so with 8 sprites it
                    // lights up to index 6 and then becomes -1.
                    if (this.rightFlameIndex != -1 && (bool) this.flameSprites[this.rightFlameIndex])
                    {
                        this.flameRight = this.flameSprites[this.rightFlameIndex];
                        if (!(this.flameRight.localScale.y >= 1))
                        {
                            float s1 = Mathf.Min(1, this.flameRight.localScale.y + 0.1f * ControlScript.fixedDelta);
                            Vector3 v1 = this.flameRight.localScale;
                            v1.y = s1;
                            this.flameRight.localScale = v1;
                        }
                        else if ((bool) (this.rightFlameIndex + 2 < flameSprites.Length))
                        {
                            this.rightFlameIndex++;
                        }
                        else
                        {
                            this.rightFlameIndex = -1;
                        }
                    }

                    // The left frontier advances while index-1 > 0, so it stops after index 1.
                    if ((bool) (this.leftFlameIndex != -1 && this.flameSprites[this.leftFlameIndex]))
                    {
                        this.flameLeft = this.flameSprites[this.leftFlameIndex];
                        if (!(this.flameLeft.localScale.y >= 1))
                        {
                            float s1 = Mathf.Min(1, this.flameLeft.localScale.y + 0.1f * ControlScript.fixedDelta);
                            Vector3 v1 = this.flameLeft.localScale;
                            v1.y = s1;
                            this.flameLeft.localScale = v1;
                        }
                        else if (this.leftFlameIndex - 1 > 0)
                        {
                            this.leftFlameIndex--;
                        }
                        else
                        {
                            this.leftFlameIndex = -1;
                        }
                    }
                }

                // Both frontiers at -1 ends spreading; this can happen immediately when the start
                // is near both ends.
                if ((bool) (this.rightFlameIndex == -1 && this.leftFlameIndex == -1))
                {
                    this.allFlame = true;
                }
            }

            // The burn sound plays only while its AudioSource component is enabled.
            if ((bool) (!this.burnSnd.isPlaying && ((Behaviour) this.burnSnd).enabled))
            {
                this.burnSnd.Play();
            }

            if ((bool) this.burnSnd.isPlaying)
            {
                this.burnSnd.pitch = Time.timeScale;
                // The volume rises 0.02 per unit while burning and falls at the same rate once
                // done is set.
                this.burnSnd.volume = !(bool) this.done ? Mathf.Min(1, this.burnSnd.volume + 0.02f * ControlScript.fixedDelta) : Mathf.Max((float) 0, this.burnSnd.volume - 0.02f * ControlScript.fixedDelta);
            }
        }
    }

    public virtual void Update()
    {
        if ((bool) (ControlScript.wantsToPause && this.onFire))
        {
            burnSnd.Pause();
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D trig)
    {
        // The root object must be on layer 8 with a burning CharacterScript; onFire is checked
        // first so that a pat already burning is not relit.
        Transform t = trig.transform.root;
        if (((Component) t).gameObject.layer == 8 && !this.onFire && ((CharacterScript) ((Component) t).gameObject.GetComponent(typeof(CharacterScript))).onFire)
        {
            this.onFire = true;
            this.igniteSnd.Play();
            this.igniteSnd.pitch = Time.timeScale;
            // Every flame sprite is activated, and the one nearest the trigger in x,y becomes
            // startFlame.
            float bestDist = float.PositiveInfinity;
            for (int i = 0; (bool) (i < flameSprites.Length); i++)
            {
                ((Component) flameSprites[i]).gameObject.SetActive(true);
                if ((bool) (!(Vector2.Distance(new Vector2(this.flameSprites[i].position.x, this.flameSprites[i].position.y), new Vector2(trig.transform.position.x, trig.transform.position.y)) >= bestDist)))
                {
                    this.startFlame = i;
                    bestDist = Vector2.Distance(new Vector2(this.flameSprites[i].position.x, this.flameSprites[i].position.y), new Vector2(trig.transform.position.x, trig.transform.position.y));
                }
            }

            // The neighbours use the same bounds as the spread, so a start at index 0 or 1 has no
            // left side.
            if (this.startFlame + 2 < flameSprites.Length)
            {
                this.rightFlameIndex = this.startFlame + 1;
            }
            else
            {
                this.rightFlameIndex = -1;
            }

            if (this.startFlame - 1 > 0)
            {
                this.leftFlameIndex = this.startFlame - 1;
            }
            else
            {
                this.leftFlameIndex = -1;
            }
        }
    }

    public virtual void Main()
    {
        this.burnSnd = (AudioSource) this.GetComponent(typeof(AudioSource));
    }

    /// <summary>
    /// Not serialized and set only by the trigger. ButterBlockScript reads it to decide whether to
    /// explode.
    /// </summary>
    [NonSerialized]
    public bool onFire;

    public Transform[] flameSprites;

    private bool done;

    private float flameScale = 1;

    private bool allFlame;

    private int startFlame;

    private Transform flameLeft;

    private Transform flameRight;

    private int rightFlameIndex;

    private int leftFlameIndex;

    private AudioSource burnSnd;

    public AudioSource igniteSnd;

    public GameObject revealObj;
}
