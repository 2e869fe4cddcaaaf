/*
 * Animates a splash logo on a clock t that counts milliseconds up to 1000. It then plays an end
 * effect and hands over to the menu through ConstantScript's fade and load flags.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SplashScreenScript : MonoBehaviour
{
    private float t;
    private float doneTime;
    private bool done;
    public ParticleSystem particles;
    public AudioClip endClip;
    private float sndPlayTime;
    public void Update()
    {
        t = Mathf.Min(1000, t + Time.deltaTime * 1000);
        if (doneTime == 0) {
            // Before the end phase the logo moves from z 1000 to 0 while its scale grows from 0 to
            // 1.
            var z = 1000 - t;
            var startPosition = transform.position;
            startPosition.z = z;
            transform.position = startPosition;
        }
        var x = t * 0.001f;
        var scale = transform.localScale;
        scale.x = x;
        transform.localScale = scale;
        x= transform.localScale.x;
        scale = transform.localScale;
        scale.y = x;
        transform.localScale = scale;
        // The angle t × 0.004π reaches 4π at t = 1000, which is two full turns about y.
        transform.rotation = Quaternion.LookRotation(new Vector3(Mathf.Sin(t * 0.004f * 3.1415927f), 0, Mathf.Cos(t * 0.004f * 3.1415927f)), Vector3.up);
        // A key press skips the splash only after 500 ms.
        if (Input.anyKeyDown && !(t <= 500)) done = true;
        // The exact comparison holds because Min caps t at exactly 1000.
        if (t == 1000) {
            if (doneTime == 0) { 
                particles.Play();
                GetComponent<AudioSource>().clip = endClip;
                GetComponent<AudioSource>().Play();
                GetComponent<AudioSource>().pitch = 1;
            }
            doneTime += Time.deltaTime * 1000;
            if (doneTime > 2000) done = true;
            var z = Mathf.Sin(Mathf.Clamp(doneTime * 0.05f, 0, 3.1415927f)) * -5;
            var endPosition = transform.position;
            endPosition.z = z;
            transform.position = endPosition;
        } else
        if (Mathf.Abs(Mathf.Sin(t * 0.004f * 3.1415927f)) < 0.1f && sndPlayTime == 0) {
            GetComponent<AudioSource>().Play();
            GetComponent<AudioSource>().pitch = 0.7f;
            sndPlayTime = 100;
        }
        // First starts a white fade of 100π and targets the menu. Once fadeWhiteTime is at most
        // half that value, it loads the level and sets loadDone again.
        if (done && ConstantScript.loadDone) { 
            ConstantScript.fadeBlackTime = 0;
            ConstantScript.fadeWhiteTime = 314.15927f;
            ConstantScript.loadDone = false;
            ConstantScript.targetLevel = "menu";
        }else if (done && !(ConstantScript.fadeWhiteTime > 157.07964f))
        {
            Application.LoadLevel(ConstantScript.targetLevel);
            ConstantScript.loadDone = true;
        }
        sndPlayTime = Mathf.Max(0, sndPlayTime - Time.deltaTime * 1000);
    }
}
