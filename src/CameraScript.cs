using UnityEngine;

public class CameraScript : MonoBehaviour
{
	float delta = 0;
	public Transform target;				//player
	int moveDirX;
	float xLerp = 0;
	float moveStartX;
	float moveVelX;
	int moveDirY;
	float yLerp = 0;
	float moveStartY;
	float moveVelY;
	
	public Transform[] backgrounds; 		//background
	public Transform waveBack; 				//backwave
	public Transform sun; 					//sun
	public Transform sunSparkle; 			//sun sparkle
	Vector3 sunStartPos; 					//sun starting position
	public float sunRate; 					//sun speed
	public Color dayColor,nightColor; 		//sun light to darken 
	public Transform bottomGradient; 		//bottom gradient layer 
	public float xMin=Mathf.NegativeInfinity,xMax=Mathf.Infinity; 	//the mapping zone border
	public float yMin=Mathf.NegativeInfinity,yMax=Mathf.Infinity;
	public SpriteRenderer fade; 			//fade to black / png layer used for adding smoke from slam attack
	public Transform dustParticles; 		//dust particles prefab
	Vector3 prevPos; 						//previous player position
	public TextMesh timeText; 				//text for time in upper left

	bool mirrored = false; 					//for mirror cheat
	int mirrorCheat = 0; 					//for mirror cheat
	public string[] mirrorCheatString; 	//for mirror cheat
	
	void Start ()
	{
		// Only scenes other than hub, menu, splash and intro snap the camera onto the player; z is
		// kept from the camera so the view depth does not change. With no target assigned the
		// camera stays where the scene placed it.
		if( Application.loadedLevelName != "hub" && Application.loadedLevelName != "menu" && Application.loadedLevelName != "splash" && Application.loadedLevelName != "intro" && target) transform.position = new Vector3 (target.position.x,target.position.y,transform.position.z); //instead sets camera in right position based on castle now being loaded lazily	
		
		if (sun) sunStartPos = sun.localPosition;
	}

	void Update ()
	{
		delta = ControlScript.delta;
		// Eases toward the target, held inside the mapping zone border; z is kept from the camera.
		if (target) {
			xLerp = Mathf.Clamp01(delta*0.005f);
			yLerp = Mathf.Clamp01(delta*0.005f);
			transform.position = new Vector3 (Mathf.Lerp(transform.position.x, Mathf.Clamp(target.position.x, xMin, xMax), xLerp), Mathf.Lerp(transform.position.y, Mathf.Clamp(target.position.y, yMin, yMax), yLerp), transform.position.z);
		}
		// The cheat's keys typed in order turn mirror mode on, and again off; a wrong key starts over.
		if (mirrorCheatString != null && mirrorCheatString.Length > 0 && Input.anyKeyDown) {
			if (Input.GetKeyDown(mirrorCheatString[mirrorCheat])) mirrorCheat++;
			else mirrorCheat = Input.GetKeyDown(mirrorCheatString[0]) ? 1 : 0;
			if (mirrorCheat == mirrorCheatString.Length) {
				mirrorCheat = 0;
				mirrored = !ConstantScript.mirrorMode;
				ConstantScript.mirrorMode = mirrored;
			}
		}
	}

	public void CharnelCutsceneExit ()
	{
		//called by message from the charnel house cutscene master
		ConstantScript.fadeBlackTime = 0;
		// Starts the white fade at a large nonzero value while the black fade is cleared, so only
		// the white fade runs before the hub loads.
		ConstantScript.fadeWhiteTime = Mathf.PI*100;
		ConstantScript.loadDone = false; 	//set to false here instead of in loader to give a single frame to finish loading scene for last pop of bad frames
		ConstantScript.targetLevel = "hub";
	}
	
	public void EndCutsceneExit ()
	{
		ConstantScript.fadeBlackTime = 0;
		ConstantScript.fadeWhiteTime = Mathf.PI*100;
		ConstantScript.loadDone = false; 	//set to false here instead of in loader to give a single frame to finish loading scene for last pop of bad frames
		// Same fade and reset steps as the charnel exit, but the load goes to the credits scene
		// instead of the hub.
		ConstantScript.targetLevel = "credits";
	}

	public void Main ()
	{
		// Hands this camera's overlay renderer to the shared global state.
		ConstantScript.fade = fade;
	}
}
