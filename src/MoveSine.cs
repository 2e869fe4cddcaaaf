/*
 * Moves an object back and forth along dir, from startPos to startPos plus dir times distance.
 */
using System;
using UnityEngine;

[Serializable]
public class MoveSine : MonoBehaviour
{
	private Vector3 startPos = default(Vector3);

	public Vector3 dir = default(Vector3);

	public float speed = 1f;

	public float distance = 1f;

	public float delay = default(float);

	public virtual void FixedUpdate()
	{
		// Adding 1 and halving maps the sine from -1 to 1 onto 0 to 1.
		transform.position = startPos + dir * (Mathf.Sin((Time.timeSinceLevelLoad + delay) * speed) + 1f) * 0.5f * distance;
	}

	public virtual void Main()
	{
		startPos = transform.position;
	}
}
