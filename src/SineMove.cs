/*
 * Moves the object in a circle of radius 2 around the position Main records, one turn per 2π
 * seconds, with z held at 0.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SineMove : MonoBehaviour
{
    private Vector3 startPos;
    public void FixedUpdate()
    {
        transform.position = new Vector3(startPos.x + Mathf.Sin(Time.time) * 2, startPos.y + Mathf.Cos(Time.time) * 2, 0);
    }
    public void Main()
    {
        startPos = transform.position;
    }
}
