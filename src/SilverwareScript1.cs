/*
 * Reacts to the utensil's child collider hitting something solid. On the first contact it stops
 * gravity on the parent and sets its spin flag. It leaves the spark and spark particles at the
 * contact height and plays the impact sound unless ControlScript.mixing is set.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SilverwareScript1 : MonoBehaviour
{
    public void OnCollisionEnter2D(Collision2D col)
    {
        // spin stays true afterwards, so only the first collision runs this.
        if (!transform.parent.GetComponent<SilverwareScript>().spin)
        {
            transform.parent.rigidbody2D.gravityScale = 0;
            transform.parent.GetComponent<SilverwareScript>().spin = true;
            // Unparenting keeps the spark at the impact point while the utensil flies away.
            transform.parent.GetComponent<SilverwareScript>().spark.transform.parent = null;
            var sparkPos = transform.parent.GetComponent<SilverwareScript>().spark.transform.position;
            sparkPos.y = col.contacts[0].point.y;
            transform.parent.GetComponent<SilverwareScript>().spark.transform.position = sparkPos;

            transform.parent.GetComponent<SilverwareScript>().sparkParticles.transform.parent = null;
            var particlesPos = transform.parent.GetComponent<SilverwareScript>().sparkParticles.transform.position;
            particlesPos.y = col.contacts[0].point.y;
            transform.parent.GetComponent<SilverwareScript>().sparkParticles.transform.position = particlesPos;

            transform.parent.GetComponent<SilverwareScript>().sparkParticles.Play();
            
            if (!ControlScript.mixing)
            {
                GetComponent<AudioSource>().Play();
                GetComponent<AudioSource>().pitch = Time.timeScale;
            }
        }
    }
}
