/*
 * Swings a SliderJoint2D motor back and forth: speed sets the frequency, speed2 the peak motor
 * speed, and delay shifts the phase. The defaults give ±1000 every 2π seconds.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SlideSine : MonoBehaviour
{
    public float delay;
    public float speed;
    public float speed2;
    public SlideSine() {
        speed = 1;
        speed2 = 1000;
    }
    public void FixedUpdate()
    {
        var jointMotor = GetComponent<SliderJoint2D>().motor;
        jointMotor.motorSpeed = Mathf.Sin((Time.timeSinceLevelLoad + delay) * speed) * speed2;
        GetComponent<SliderJoint2D>().motor = jointMotor;
    }
}
