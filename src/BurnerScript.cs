/*
 * Runs a burner that alternates between on and off phases. FixedUpdate flips switchDir between 1
 * and -1 whenever switchTime runs out. It ramps a fractional sprite index between 0 and 4, and
 * from that index and the remaining switchTime it decides when sparks flash and when the flame
 * grows, shrinks, sounds and enables its collider. Update only shows the rounded frame and stops
 * the gas sound when ControlScript.wantsToPause is set. Main caches the renderer and picks two
 * flicker rates.
 */
using System;

using UnityEngine;


[Serializable]
public class BurnerScript :
  MonoBehaviour
{
    public BurnerScript()
    {
        // switchTime starts at 0, so once startDelay ends the first flip sets switchDir to 1 and
        // loads onTime, beginning with an on phase.
        this.switchDir = -1;
        this.onTime = 300;
        this.offTime = 200;
        this.sparkTimeSet = 100;
    }

    public virtual void Update()
    {
        // The index is clamped to 0..4 and rounded, so sprites needs at least five entries.
        rend.sprite = sprites[Mathf.RoundToInt(this.spriteIndex)];
        if ((bool) ControlScript.wantsToPause)
        {
            burnGas.Stop();
        }
    }

    public virtual void FixedUpdate()
    {
        this.fixedDelta = ControlScript.fixedDelta;
        this.switchTime = Mathf.Max((float) 0, this.switchTime - this.fixedDelta);
        this.flameScaleExtra = Mathf.Max((float) 0, this.flameScaleExtra - 0.01f * this.fixedDelta);
        // The spark countdown runs only during the on phase; the off phase forces it to 0.
        this.sparkTimer = this.switchDir != 1 ? 0 : Mathf.Max((float) 0, this.sparkTimer - this.fixedDelta);
        this.sparkOnTimer = Mathf.Max((float) 0, this.sparkOnTimer - this.fixedDelta);
        this.startDelay = Mathf.Max((float) 0, this.startDelay - this.fixedDelta);
        if (this.switchTime == 0 && this.startDelay == 0)
        {
            this.switchDir = this.switchDir * -1;
            this.switchTime = this.switchDir != 1 ? this.offTime : this.onTime;
        }

        // The index moves 0.1 per delta unit, so a full open or close from 0 to 4 takes 40 units.
        this.spriteIndex = Mathf.Clamp(this.spriteIndex + 0.1f * this.switchDir * this.fixedDelta, (float) 0, (float) 4);
        // A brief flare: with the defaults onTime 300 and sparkTimeSet 100, flameScaleExtra is
        // held at 0.2 while switchTime is above 180, then decays by 0.01 per unit.
        if ((bool) (!(this.switchTime <= this.onTime - this.sparkTimeSet - 20) && Mathf.RoundToInt(this.spriteIndex) == 4 && this.switchDir == 1))
        {
            this.flameScaleExtra = 0.2f;
        }

        // The flame burns once fully open and switchTime has dropped below onTime - sparkTimeSet,
        // which is 200 with the defaults, leaving the first sparkTimeSet units of the phase for
        // sparks.
        if (Mathf.RoundToInt(this.spriteIndex) == 4 && !(this.switchTime >= this.onTime - this.sparkTimeSet))
        {
            this.flameCol.SetActive(true);
            this.flameScale = Mathf.Min((float) 1, this.flameScale + 0.05f * this.fixedDelta);
            if (!burnGas.isPlaying)
            {
                burnGas.Play();
            }
            else
            {
                // The volume fades in at 0.05 per unit, and the pitch follows Time.timeScale.
                burnGas.volume = Mathf.Min(1, burnGas.volume + 0.05f * this.fixedDelta);
                burnGas.pitch = Time.timeScale;
            }
        }
        else
        {
            this.flameCol.SetActive(false);
            this.flameScale = Mathf.Max((float) 0, this.flameScale - 0.05f * this.fixedDelta);
            if (burnGas.isPlaying)
            {
                // The gas sound fades out, then stops once its volume reaches 0.
                if (!(burnGas.volume <= 0))
                {
                    burnGas.volume = Mathf.Max((float) 0, burnGas.volume - 0.05f * this.fixedDelta);
                }
                else
                {
                    burnGas.Stop();
                }
            }
        }

        if (!(this.flameScale <= 0.001f))
        {
            // The ignition clip plays once each time the flame object reappears.
            if (!this.flame.gameObject.activeSelf)
            {
                this.flame.gameObject.SetActive(true);
                this.burnSnap.clip = this.burnOnClip;
                this.burnSnap.Play();
                this.burnSnap.pitch = Time.timeScale;
            }

            // Height is 1 with a ±5% sine flicker plus 1.5 times the flare, multiplied by
            // flameScale. Width uses at least 0.2, so a flame at scale 0.1 is still 0.2 wide.
            float s1 = (1 + Mathf.Sin(Time.time * this.randScale0) * 0.05f + this.flameScaleExtra * 1.5f) * this.flameScale;
            Vector3 v1 = flame.localScale;
            v1.y = s1;
            flame.localScale = v1;
            float s2 = (1 + Mathf.Cos(Time.time * this.randScale1) * 0.05f + this.flameScaleExtra) * Mathf.Max(this.flameScale, 0.2f);
            Vector3 v2 = flame.localScale;
            v2.x = s2;
            flame.localScale = v2;
        }
        else
        {
            this.flame.gameObject.SetActive(false);
        }

        // Arms the spark countdown at 2*sparkTimeSet (200 with the defaults) when the burner is
        // fully open in an on phase, at least sparkTimeSet remains, the timer is idle and no flame
        // is showing yet.
        if ((bool) (Mathf.RoundToInt(this.spriteIndex) == 4 && !(this.switchTime < this.sparkTimeSet) && this.sparkTimer == 0 && this.switchDir == 1 && !this.flame.gameObject.activeSelf))
        {
            this.sparkTimer = this.sparkTimeSet * 2;
        }

        // Flashes start only while sparkTimer is above 110. Each flash lasts 10 units, and hiding
        // it at 257 sets a 15-unit gap, so with a timer of 200 the flashes repeat until it falls
        // to about 110.
        if ((bool) (!(this.sparkTimer <= 110) && this.sparkOnTimer == 0 && !this.spark.gameObject.activeSelf))
        {
            this.spark.gameObject.SetActive(true);
            float s = UnityEngine.Random.Range(0, 360);
            Vector3 v = spark.eulerAngles;
            v.z = s;
            spark.eulerAngles = v;
            this.sparkOnTimer = 10;
            this.burnSnap.clip = this.burnSnapClip;
            this.burnSnap.Play();
            this.burnSnap.pitch = Time.timeScale;
        }

        if (this.sparkTimer <= 100 || this.sparkOnTimer == 0)
        {
            if (this.spark.gameObject.activeSelf)
            {
                this.spark.gameObject.SetActive(false);
                this.sparkOnTimer = 15;
            }
        }

        if (this.spark.gameObject.activeSelf)
        {
            // Scale = 1 - |t-5|*0.2, so the flash grows from 0 at t=10 to 1 at t=5 and shrinks
            // back to 0 at t=0.
            float s1 = 1 - Mathf.Abs(this.sparkOnTimer - 5) * 0.2f;
            Vector3 v1 = spark.localScale;
            v1.x = s1;
            spark.localScale = v1;
            float s2 = 1 - Mathf.Abs(this.sparkOnTimer - 5) * 0.2f;
            Vector3 v2 = spark.localScale;
            v2.y = s2;
            spark.localScale = v2;
        }
    }

    public virtual void Main()
    {
        this.rend = (SpriteRenderer) this.GetComponent(typeof(SpriteRenderer));
        // The integer overload excludes the maximum, so each rate is 9, 10 or 11.
        this.randScale0 = UnityEngine.Random.Range(9, 12);
        this.randScale1 = UnityEngine.Random.Range(9, 12);
    }

    private float fixedDelta;

    public Sprite[] sprites;

    public SpriteRenderer rend;

    private float spriteIndex;

    private float switchTime;

    private int switchDir;

    public Transform flame;

    public SpriteRenderer flame2;

    public GameObject flameCol;

    private float flameScale;

    private float flameScaleExtra;

    public Transform spark;

    private float sparkTimer;

    private float sparkOnTimer;

    public float startDelay;

    private float randScale0;

    private float randScale1;

    public float onTime;

    public float offTime;

    public float sparkTimeSet;

    public AudioSource burnSnap;

    public AudioClip burnSnapClip;

    public AudioClip burnOnClip;

    public AudioSource burnGas;
}
