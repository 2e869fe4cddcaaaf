/*
 * Holds the flow vector that WaterAffect reads to push bodies.
 */
using Boo.Lang;
using System;
using UnityEngine;

[Serializable]
public class WaterScript : MonoBehaviour
{
	public Vector2 flow;
	
	public virtual void Main()
	{
	}
}
