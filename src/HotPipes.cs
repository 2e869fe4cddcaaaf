/*
 * Cycles a group of pipes between hot and cold on a timer. The heat shows through red additive
 * overlays, a pulsing glow, the hotCols objects, random steam bursts and a buzzing sound. Start
 * builds the overlay layers once, FixedUpdate advances the timer and eases the 0–1 temp value that
 * every layer reads, and Update ties the buzz to temp.
 */
using System;
using UnityEngine;

[Serializable]
public class HotPipes : MonoBehaviour
{
    public GameObject[] hotCols;
    public SpriteRenderer[] pipes;
    /// <summary>
    /// One more red overlay per pipe, parented to the overlay that replaced that pipe in pipes.
    /// </summary>
    private SpriteRenderer[] pipes2;
    /// <summary>
    /// Glow copies with a near-zero base alpha, parented to the pipes2 overlays and scaled in
    /// FixedUpdate.
    /// </summary>
    private SpriteRenderer[] glows;
    public Material addSpriteMat;
    private float temp;
    public bool on;
    public float onTime;
    public float offTime;
    public float startDelay;
    private float cycleTime;
    public ParticleSystem steamBurst;
    private float steamTime;
    private AudioSource buzz;

    public HotPipes()
    {
        onTime = 200;
        offTime = 200;
    }

    public virtual void Start()
    {
        var arr = pipes;
        for (var i = 0; i < arr.Length; i++)
        {
            SpriteRenderer point = arr[i];
            GameObject gameObject = null;
            SpriteRenderer spriteRenderer = null;
            gameObject = new GameObject();
            gameObject.transform.parent = point.transform;
            gameObject.transform.localPosition = new Vector3(0, 0, -0.1f);
            gameObject.transform.localRotation = Quaternion.identity;
            gameObject.transform.localScale = Vector3.one;
            spriteRenderer = (SpriteRenderer) gameObject.AddComponent(typeof(SpriteRenderer));
            spriteRenderer.material = addSpriteMat;
            spriteRenderer.color = Color.red;
            spriteRenderer.sprite = point.sprite;
            // arr is the pipes array itself, so this replaces each pipe with its new overlay. From
            // here on, pipes holds the overlays, and the original renderers are no longer
            // referenced.
            arr[i] = spriteRenderer;
        }

        pipes2 = new SpriteRenderer[pipes.Length];
        glows = new SpriteRenderer[pipes.Length];
        for (var i = 0; i < pipes.Length; i++)
        {
            GameObject gameObject = null;
            gameObject = new GameObject();
            gameObject.transform.parent = pipes[i].transform;
            gameObject.transform.localPosition = new Vector3(0, 0, -0.1f);
            gameObject.transform.localRotation = Quaternion.identity;
            gameObject.transform.localScale = Vector3.one;
            pipes2[i] = (SpriteRenderer) gameObject.AddComponent(typeof(SpriteRenderer));
            pipes2[i].material = addSpriteMat;
            pipes2[i].color = Color.red;
            pipes2[i].sprite = pipes[i].sprite;
            GameObject gameObject2 = null;
            gameObject2 = new GameObject();
            gameObject2.transform.parent = pipes2[i].transform;
            gameObject2.transform.localPosition = new Vector3(0, 0, -0.1f);
            gameObject2.transform.localRotation = Quaternion.identity;
            gameObject2.transform.localScale = Vector3.one;
            glows[i] = (SpriteRenderer) gameObject2.AddComponent(typeof(SpriteRenderer));
            glows[i].material = addSpriteMat;
            glows[i].color = new Color(1, 0, 0, 0.01f);
            glows[i].sprite = pipes[i].sprite;
        }

        cycleTime = startDelay;
        // Starting temp at its end value means nothing fades at level load.
        temp = !on ? 0 : 1;
    }

    public virtual void FixedUpdate()
    {
        cycleTime = Mathf.Max(0, cycleTime - ControlScript.fixedDelta);
        if (cycleTime == 0)
        {
            on = !on;
            // Example: with on true and startDelay 50, the pipes stay hot for 50 units, then are
            // off for offTime, then on for onTime.
            cycleTime = !on ? offTime : onTime;
        }

        // Moves by 0.01 per fixedDelta unit, so a full heat-up or cool-down takes 100 units.
        temp = !on ? Mathf.Max(0, temp - 0.01f*ControlScript.fixedDelta) : Mathf.Min(1, temp + 0.01f*ControlScript.fixedDelta);
        for (var i = 0; i < pipes.Length; i++)
        {
            var value = temp;
            Color color = pipes[i].color;
            var a = value;
            color.a = a;
            pipes[i].color = color;
            var value2 = temp;
            Color color2 = pipes2[i].color;
            var a2 = value2;
            color2.a = a2;
            pipes2[i].color = color2;
            var value3 = temp;
            Color color3 = glows[i].color;
            var a3 = value3;
            color3.a = a3;
            glows[i].color = color3;
            // The scale reaches at most 1.2 at full heat; the 0.2 phase shift per index keeps the
            // pipes from pulsing in step.
            if (temp > 0) glows[i].transform.localScale = new Vector3(1 + Mathf.Abs(Mathf.Sin(Time.time + i*0.2f))*0.2f*temp, 1 + Mathf.Abs(Mathf.Cos(Time.time + i*0.2f))*0.2f*temp, 1);
        }

        var arr = hotCols;
        for (var i = 0; i < arr.Length; i++)
        {
            GameObject point = arr[i];
            // These objects are active only above half heat.
            point.SetActive(temp > 0.5f);
        }

        if ((bool) steamBurst && temp > 0.5f && ConstantScript.moreParticles)
        {
            steamTime += ControlScript.fixedDelta;
            // Fires on a 1% chance per step, or after (1.7 - temp) * 100 units: 70 at full heat
            // and 120 near temp 0.5.
            if (UnityEngine.Random.value > 0.99f || steamTime > (1.7f - temp)*100)
            {
                var num = default(int);
                // Range with ints excludes its max, so any pipe can be picked.
                num = Mathf.RoundToInt(UnityEngine.Random.Range(0, pipes.Length));
                // Range(-1, 1) on ints gives -1 or 0, and Mathf.Sign(0) is 1, so each axis picks
                // one edge of the sprite and the burst sits on a corner of the chosen pipe.
                steamBurst.transform.position = new Vector3(pipes[num].transform.position.x + pipes[num].sprite.bounds.extents.x*Mathf.Sign(UnityEngine.Random.Range(-1, 1)), pipes[num].transform.position.y + pipes[num].sprite.bounds.extents.y*Mathf.Sign(UnityEngine.Random.Range(-1, 1)), steamBurst.transform.position.z);
                // Points the burst in a random direction within the XY plane.
                steamBurst.transform.rotation = Quaternion.LookRotation(new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0), Vector3.back);
                steamBurst.Play();
                ((AudioSource) steamBurst.GetComponent(typeof(AudioSource))).Play();
                ((AudioSource) steamBurst.GetComponent(typeof(AudioSource))).pitch = UnityEngine.Random.Range(1.4f, 1.5f)*Time.timeScale;
                steamTime = 0;
            }
        }
    }

    public virtual void Update()
    {
        if (temp > 0 && !ControlScript.paused)
        {
            if (!buzz.isPlaying) buzz.Play();
            buzz.volume = temp;
            // At full heat, the pitch is 1.3 times the time scale.
            buzz.pitch = (0.8f + temp*0.5f)*Time.timeScale;
        }
        else
        {
            buzz.Stop();
            buzz.volume = 0;
        }
    }

    public virtual void Main()
    {
        // Update reads the buzz through this cached source.
        buzz = (AudioSource) GetComponent(typeof(AudioSource));
    }
}
