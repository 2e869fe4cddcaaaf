/*
 * Drifts a background object along its tilted up axis while turning it, then destroys it once its
 * lifetime runs out.
 */
using System;
using UnityEngine;

[Serializable]
public class MoveBackground : MonoBehaviour
{
	public float speed = default(float);

	public float rot = default(float);

	public float endTime = 1000f;

	public virtual void Start()
	{
		// The integer Range excludes 20, so the tilt is -20 to 19 degrees.
		float z = transform.eulerAngles.z + (float)UnityEngine.Random.Range(-20, 20);
		Vector3 eulerAngles = transform.eulerAngles;
		float num2 = (eulerAngles.z = z);
		Vector3 vector2 = (transform.eulerAngles = eulerAngles);
		speed += UnityEngine.Random.Range(0f, 0.02f);
	}

	public virtual void Update()
	{
		transform.position = transform.position + transform.up * speed * ControlScript.delta;
		float z = transform.eulerAngles.z + rot * ControlScript.delta;
		Vector3 eulerAngles = transform.eulerAngles;
		float num2 = (eulerAngles.z = z);
		Vector3 vector2 = (transform.eulerAngles = eulerAngles);
		// At 1000 units of ControlScript.delta the object is destroyed.
		endTime = Mathf.Max(0, endTime - ControlScript.delta);
		if (endTime == 0f)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public virtual void Main()
	{
	}
}
