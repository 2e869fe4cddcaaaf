/*
 * Every physics step resets each part's world rotation to identity, which keeps the parts upright
 * whatever their parent does.
 */
using Boo.Lang;
using System;
using UnityEngine;

[Serializable]
public class WobblePlatform : MonoBehaviour
{
	public Transform[] parts;
	
	public virtual void FixedUpdate()
	{
		for (int i = 0; i < parts.Length; i++)
		{
			parts[i].rotation = Quaternion.identity;
		}
	}
	
	public virtual void Main()
	{
	}
}
