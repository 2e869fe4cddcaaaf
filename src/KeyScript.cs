/*
 * Runs a collectible key that opens a gate. The key grows in and bobs until the player (layer 8)
 * touches it. The trigger then disables both colliders and starts the particle effect, and Update
 * shrinks the key and the gate's height together until both are deactivated.
 */
using System;
using UnityEngine;

[Serializable]
public class KeyScript : MonoBehaviour
{
    public Transform rend;
    private bool done;
    /// <summary>
    /// Random phase for the bob; the int overload of Random.Range gives a whole number from 0 to
    /// 99.
    /// </summary>
    private float offset;
    public ParticleSystem particle;
    public Transform gate;

    public virtual void Update()
    {
        var value = Mathf.Min(1, rend.localScale.x + 0.01f*ControlScript.delta);
        Vector3 localScale = rend.localScale;
        var x = value;
        localScale.x = x;
        var value2 = localScale;
        rend.localScale = value2;
        var value3 = Mathf.Min(1, rend.localScale.y + 0.01f*ControlScript.delta);
        Vector3 localScale2 = rend.localScale;
        var y = value3;
        localScale2.y = y;
        var value4 = localScale2;
        rend.localScale = value4;
        if (!done)
        {
            var value5 = Mathf.Sin(Time.time + offset)*0.1f;
            Vector3 localPosition = rend.localPosition;
            var y2 = value5;
            localPosition.y = y2;
            var value6 = localPosition;
            rend.localPosition = value6;
        }
        else
        {
            // The grow step above still runs every frame, so from full size the first frame drops
            // by 0.02 and later frames drop by a net 0.01 × delta.
            var value7 = Mathf.Max(0, rend.localScale.x - 0.02f*ControlScript.delta);
            Vector3 localScale3 = rend.localScale;
            var x2 = value7;
            localScale3.x = x2;
            var value8 = localScale3;
            rend.localScale = value8;
            var y3 = rend.localScale.x;
            Vector3 localScale4 = rend.localScale;
            var y4 = y3;
            localScale4.y = y4;
            var value9 = localScale4;
            rend.localScale = value9;
            var y5 = rend.localScale.x;
            Vector3 localScale5 = gate.localScale;
            var y6 = y5;
            localScale5.y = y6;
            var value10 = localScale5;
            gate.localScale = value10;
            // Max clamps x to exactly 0, so this equality check is reached.
            if (rend.localScale.x == 0)
            {
                gameObject.SetActive(false);
                gate.gameObject.SetActive(false);
            }
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D trig)
    {
        if (!done && trig.gameObject.layer == 8)
        {
            done = true;
            ((BoxCollider2D) GetComponent(typeof(BoxCollider2D))).enabled = false;
            ((BoxCollider2D) gate.GetComponent(typeof(BoxCollider2D))).enabled = false;
            if (ConstantScript.mirrorMode) particle.gameObject.layer = 0;
            // Unparenting keeps the particle object active and playing after the key object is
            // deactivated.
            particle.transform.parent = null;
            particle.Play();
            ((AudioSource) particle.GetComponent(typeof(AudioSource))).Play();
            ((AudioSource) particle.GetComponent(typeof(AudioSource))).pitch = Time.timeScale;
        }
    }

    public virtual void Main()
    {
        offset = UnityEngine.Random.Range(0, 100);
    }
}
