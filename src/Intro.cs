/*
 * Animates the intro scene. FixedUpdate keeps the cursor hidden, swings the hanging light, fades
 * the light after LightOff and fades in two sounds. The other public methods start the waffle iron
 * animator, play single sounds, or set a black fade and load the hub.
 */
using System;
using UnityEngine;

[Serializable]
public class Intro : MonoBehaviour
{
    public Animator waffleIron;
    public Light hangLight;
    private float flickerTime;
    private float targetIntensity;
    private bool turnOff;
    private float lightPower;
    public AudioSource waffleCloseSnd;
    public AudioSource waffleFlySnd;
    public AudioSource pourSnd;

    public virtual void FixedUpdate()
    {
        Screen.showCursor = false;
        var value = -180 + Mathf.Sin(Time.time*2)*5;
        Vector3 eulerAngles = hangLight.transform.eulerAngles;
        var y = value;
        eulerAngles.y = y;
        var value2 = eulerAngles;
        hangLight.transform.eulerAngles = value2;
        var value3 = 85.8f + Mathf.Cos(Time.time*2)*1;
        Vector3 eulerAngles2 = hangLight.transform.eulerAngles;
        var x = value3;
        eulerAngles2.x = x;
        var value4 = eulerAngles2;
        hangLight.transform.eulerAngles = value4;
        targetIntensity = 3.58f;
        // After LightOff, lightPower drops by 0.005 per step and reaches zero after 200 steps.
        lightPower = !turnOff ? 1 : Mathf.Max(0, lightPower - 0.005f);
        // The lerp starts from the already scaled intensity, so the dimming compounds from step to
        // step.
        hangLight.intensity = Mathf.Lerp(hangLight.intensity, targetIntensity, 0.1f)*lightPower;
        // The volume climbs by 0.05 per step, so it is full after 20 steps when it starts from
        // zero.
        if (pourSnd.isPlaying) pourSnd.volume = Mathf.Min(1, pourSnd.volume + 0.05f);
        if (waffleFlySnd.isPlaying) waffleFlySnd.volume = Mathf.Min(1, waffleFlySnd.volume + 0.05f);
    }

    public virtual void StartWaffleIron()
    {
        waffleIron.enabled = true;
    }

    public virtual void CloseWaffleIron()
    {
        waffleCloseSnd.Play();
    }

    public virtual void FlyWaffleIron()
    {
        waffleFlySnd.Play();
    }

    public virtual void PourSnd()
    {
        pourSnd.Play();
    }

    public virtual void LightOff()
    {
        turnOff = true;
    }

    public virtual void ExitIntro()
    {
        ConstantScript.fadeBlackTime = (float) Math.PI*50f;
        Application.LoadLevel("hub");
    }

    public virtual void Main()
    {
    }
}
