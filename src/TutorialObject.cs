/*
 * Slides a hint between its starting local position (shown) and y 50 (hidden), depending on show.
 * At Start it removes the hint once the linked level is completed or any ingredient of
 * ingredientLevel is collected; -1 disables either check.
 */
using UnityEngine;

[System.Serializable]
public class TutorialObject : MonoBehaviour
{
	public Transform hint;
	/// <summary>
	/// Excluded from Unity serialization, so it starts false and is set at runtime.
	/// </summary>
	[System.NonSerialized]
	public bool show = false;
	Vector3 startPos;
	Vector3 targetPos;
	
	public int completeLevel = -1;
	public int ingredientLevel = -1;
	
	// Use this for initialization
	public virtual void Start ()
	{
		hint.localPosition = new Vector3(startPos.x, 50, 1);
		
		if(completeLevel > -1 && ConstantScript.completedLevels[completeLevel])
		{
			hint.gameObject.SetActive(false);
			gameObject.SetActive(false);
		}
		
		if(ingredientLevel > -1)
		{
			for(int i = 0; i < ConstantScript.levelIngredients[ingredientLevel].ingredients.Length; i++)
			{
				if(ConstantScript.levelIngredients[ingredientLevel].ingredients[i])
				{
					hint.gameObject.SetActive(false);
					gameObject.SetActive(false);
				}
			}
		}
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		targetPos = !show ? new Vector3(startPos.x, 50, 1) : startPos;
		
		// When a pause is wanted, the hint retracts quickly by a fixed fraction each frame, not
		// scaled by delta.
		if(ControlScript.wantsToPause)
			hint.localPosition = Vector3.Lerp(hint.localPosition, new Vector3(startPos.x, 50, 1), !ConstantScript.vsyncOn ? 0.05f : 0.1f);
		else
			hint.localPosition = Vector3.Lerp(hint.localPosition, targetPos, 0.005f * ControlScript.delta);
		hint.localPosition = new Vector3(hint.localPosition.x, hint.localPosition.y, 1);
	}
	
	public virtual void Main(){
		startPos = hint.localPosition;
	}
}
