/*
 * Holds a public array of flags and has no behaviour of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelIngredients : MonoBehaviour
{
	public bool[] ingredients;

	public virtual void Main()
	{
	}
}
