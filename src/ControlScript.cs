/*
 * Runs the per-scene game flow, with most of its state in static fields that other scripts read.
 * Main copies inspector settings into those statics and allocates the ingredient arrays, so it
 * must run before Start. Start adds 3D box colliders alongside solid 2D ones, sorts 2D triggers by
 * layer into static arrays, loads saved progress from PlayerPrefs, and sets up the ingredient HUD,
 * pause panel and hub gates. Update toggles and slides the pause panel, sets Time.timeScale,
 * counts down reloads and starts scene changes through ConstantScript's fade fields, and animates
 * the bonus-level mixing sequence. FixedUpdate moves the wave and lava and reveals the secret
 * exit.
 */
using UnityEngine;

[System.Serializable]
public class ControlScript : MonoBehaviour {
	
	/// <summary>
	/// Milliseconds of game time this frame, scaled by Time.timeScale, so it is 0 while paused; at
	/// 60 fps it is about 16.7.
	/// </summary>
	static public float delta;
	/// <summary>
	/// Unscaled milliseconds this frame, so it keeps counting while paused.
	/// </summary>
	static public float frameDelta;
	/// <summary>
	/// Fixed timestep times 100; a 0.02 s step gives 2.
	/// </summary>
	static public float fixedDelta;
	
	public Transform cam;
	static public Transform camStatic;
	
	public float trainSpeed = 10;
	static public float trainSpeedStatic;
	
	static public Transform playerStatic;
	
	static public Transform waffle;
	static public Transform friend;
	
	Vector3 playerStartPos;
		
	public float fallLimit;
	static public float fallLimitStatic;
	
	public Transform fallTrigger;
	
	public Transform hud;
	public Transform[] hudIngredients;
	static public Transform[] staticIngredients;
	static public bool[] collectedIngredients;
	
	/// <summary>
	/// Offset added to the HUD's base y of 18: it rests at 6 while the HUD is hidden and moves to 0
	/// while it is shown.
	/// </summary>
	float hudPos = 6;
	/// <summary>
	/// Milliseconds the ingredient HUD stays shown; Start and the Show Ingredients button set it to
	/// 3000 and Update counts it down with delta.
	/// </summary>
	static public float hudShowTime;
	
	/// <summary>
	/// Milliseconds of scaled time that Restart has been held; reaching 500 forces a reload.
	/// </summary>
	float holdReload;
	
	public bool darkBack;
	static public bool darkBackStatic;
	public Transform darkBackSpriteSet;
	static public Transform darkBackSprite;
	public float darkBackOffsetSet;
	static public float darkBackOffset;
	
	public bool darkChar;
	static public bool darkCharStatic;
	public GameObject secretExit;
	static public bool allIngredients;
	static public bool allIngredientsDone;
	
	//bonus level delivery script
	
	public bool bonusLevel;
	static public bool bonusLevelStatic;
	public Transform[] bonusIngredients;
	public Transform finalIngredient;
	public ParticleSystem finalIngredientParticle;
	public Transform bowl;
	public ParticleSystem[] bowlParticles;
	
	static public bool mixing;
	static public bool mixingDone;
	
	/// <summary>
	/// Per bonus ingredient, flight progress from 0 (at the player) to 1 (in the bowl); allocated
	/// in Start only for bonus levels.
	/// </summary>
	float[] mixTime;
	/// <summary>
	/// Milliseconds to wait after every ingredient reaches the bowl before the next step of the
	/// sequence runs.
	/// </summary>
	float mixDelay = 1000;
	
	public int levelIndexSet;
	static public int levelIndex;
	
	static public bool paused;
	
	static public bool wantsToPause;
	static public bool canExit;
	
	static public Texture2D pauseTex;
	static public GameObject pauseRend;
	
	public GameObject pauseSet;
	static public GameObject pauseObj;
	
	public GameObject menuPause; // menu only
	
	/// <summary>
	/// Pause panel slide progress: 0 puts it 50 below the camera and 1 puts it 1 above the camera's
	/// y.
	/// </summary>
	float pauseLerp;
	
	static public bool exitLevel;
	
	public GameObject[] disableParticles;
	
	public TextMesh menuButtonText;
	public Transform title; // menu only
	
	float menuTime;
	
	public AudioSource[] pauseSounds;
	public AudioSource ambiance;
	
	public AudioClip music;
	static public AudioClip musicStatic;
	
	public Transform[] waterEbbs;
	
	public float minEbbPos;
	public float maxEbbPos;
	
	public Transform wave;
	static public Transform waveStatic;
	
	float waveSpeed = 1;
	
	public Transform lavaFlow;
	static public Transform lavaFlowStatic;
	
	float initialLavaPos;
	
	public Vector3 teleportPos;
	
	static public BoxCollider2D[] waterCols;
	static public BoxCollider2D[] syrupCols;
	static public BoxCollider2D[] butterCols;
	
	/// <summary>
	/// Reload countdown in milliseconds: -1 means idle, a positive value counts down, and exactly 0
	/// starts a fade and reload.
	/// </summary>
	static public float reloadTime = -1;
	
	public SpriteRenderer swapSprite;
	public GameObject charnelWaffle; // charnelground cutscene
	public GameObject charnelFriend; // charnelground cutscene
	
	public GameObject[] hubGates;
	public int[] hubGateNum;
	
	// Awake is called when the script instance is being loaded.
	public void Awake () {
		
	}
	
	// Use this for initialization
	public void Start () {
		// Gathers every active BoxCollider2D once, so colliders added later in the scene are not
		// processed.
		BoxCollider2D[] objs = (BoxCollider2D[]) GameObject.FindObjectsOfType (typeof(BoxCollider2D));
		GameObject newCol = null;
		
		// Empties the trigger arrays each time a scene starts, so the static arrays do not keep
		// colliders from an earlier scene.
		waterCols = new BoxCollider2D[0];
		syrupCols = new BoxCollider2D[0];
		butterCols = new BoxCollider2D[0];
		
		foreach (BoxCollider2D col in objs) {
			// Solid colliders outside layer 8 each get a companion GameObject holding a 3D
			// BoxCollider with the same center and size.
			if (!col.isTrigger && col.gameObject.layer != 8) {
				newCol = new GameObject();

				// A parented collider gets a sibling that copies its local transform; an
				// unparented one gets a child with an identity local transform. Either way the
				// companion sits in the same world placement as the original.
				if (col.transform.parent) {
					newCol.transform.parent = col.transform.parent;
					newCol.transform.localPosition = col.transform.localPosition;
					newCol.transform.localRotation = col.transform.localRotation;
					newCol.transform.localScale = col.transform.localScale;
				} else {
					newCol.transform.parent = col.transform;
					newCol.transform.localPosition = Vector3.zero;
					newCol.transform.localRotation = Quaternion.identity;
					newCol.transform.localScale = Vector3.one;
				}

				newCol.AddComponent(typeof(BoxCollider));
				((BoxCollider) newCol.GetComponent(typeof(BoxCollider))).center = col.center;
				((BoxCollider) newCol.GetComponent(typeof(BoxCollider))).size = col.size;
				// Gives the 3D box a depth of 100 units along z while keeping the 2D x and y size.
				int i = 100;
				Vector3 temp = ((BoxCollider)newCol.GetComponent(typeof(BoxCollider))).size;
				temp.z = i;
				
				((BoxCollider)newCol.GetComponent(typeof(BoxCollider))).size = temp;
				
				// Copies the original's active state, so a collider that starts hidden also has a
				// hidden companion.
				newCol.SetActive(col.gameObject.activeSelf);
			} else if (col.isTrigger) {
				// Triggers on layers 4, 14 and 15 go into waterCols, syrupCols and butterCols.
				// Each append copies the array into a new one that is one element longer.
				if (col.gameObject.layer == 4) {
					if (waterCols != null) {
						BoxCollider2D[] temp = waterCols;
						waterCols = new BoxCollider2D[waterCols.Length+1];
						
						for (int i = 0; i < temp.Length; i++)
							waterCols[i] = temp[i];
						
						(waterCols[waterCols.Length-1]) = col;
					} else {
						waterCols = new BoxCollider2D[1];
						waterCols[0] = col;
					}
				} else if (col.gameObject.layer == 14) {
					if (syrupCols != null) {
						BoxCollider2D[] temp = syrupCols;
						syrupCols = new BoxCollider2D[syrupCols.Length+1];
						
						for (int i = 0; i < temp.Length; i++)
							syrupCols[i] = temp[i];
						
						(syrupCols[syrupCols.Length-1]) = col;
					} else {
						syrupCols = new BoxCollider2D[1];
						syrupCols[0] = col;
					}
				} else if (col.gameObject.layer == 15) {
					if (butterCols != null) {
						BoxCollider2D[] temp = butterCols;
						butterCols = new BoxCollider2D[butterCols.Length+1];
						
						for (int i = 0; i < temp.Length; i++)
							butterCols[i] = temp[i];
						
						(butterCols[butterCols.Length-1]) = col;
					} else {
						butterCols = new BoxCollider2D[1];
						butterCols[0] = col;
					}
				}
			}
		}
		
		// Darkens every sprite whose root is not on layer 8 and whose z is below 50 by subtracting
		// 0.3 from each RGB channel. Alpha is untouched, so white (1,1,1,1) becomes
		// (0.7,0.7,0.7,1).
		if (darkChar) {
			SpriteRenderer[] objs2 = (SpriteRenderer[]) GameObject.FindObjectsOfType(typeof(SpriteRenderer));
			foreach (SpriteRenderer spr in objs2)
				if (spr.transform.root.gameObject.layer != 8)
					if (spr.transform.position.z < 50)
						spr.color = spr.color - new Color(0.3f, 0.3f, 0.3f, 0);
		}
		
		// The hub, and the menu once "saveExists" is set, load progress for every level. Other
		// non-menu scenes load only levelIndex, and a menu with no save loads nothing.
		if (Application.loadedLevelName == "hub" || (Application.loadedLevelName == "menu" && PlayerPrefs.HasKey("saveExists")))
			LoadAllData();
		else if (Application.loadedLevelName != "menu")
			LoadData();
		
		// In ordinary levels the HUD opens for 3000 ms. A collected slot hides its parent sprite
		// and shows its icon at alpha 0.5; an uncollected slot shows the parent and hides the
		// icon. The loop runs over the HUD's length, so the level's ingredient array needs at
		// least that many entries.
		if (GameObject.Find("GlobalConstant") && !bonusLevel && Application.loadedLevelName != "hub" && Application.loadedLevelName != "menu")
		{
			hudShowTime = 3000;
			for (int i = 0; i < collectedIngredients.Length; i++) {
				collectedIngredients[i] = ConstantScript.levelIngredients[levelIndex].ingredients[i];
				((SpriteRenderer)staticIngredients[i].parent.GetComponent(typeof(SpriteRenderer))).enabled = !ConstantScript.levelIngredients[levelIndex].ingredients[i];
				((SpriteRenderer)staticIngredients[i].GetComponent(typeof(SpriteRenderer))).enabled = ConstantScript.levelIngredients[levelIndex].ingredients[i];
				
				// Icon alpha is 1 for uncollected ingredients and 0.5 for collected ones.
				float light = !ConstantScript.levelIngredients[levelIndex].ingredients[i] ? 1 : 0.5f;
				Color temp = ((SpriteRenderer)staticIngredients[i].GetComponent(typeof(SpriteRenderer))).color;
				temp.a = light;
				((SpriteRenderer)staticIngredients[i].GetComponent(typeof(SpriteRenderer))).color = temp;
			}
		}

		mixing = false;
		mixingDone = false;
		
		if (bonusLevel)
			mixTime = new float[bonusIngredients.Length];
		
		// If every slot was already collected, all slots are cleared so the run starts empty: a
		// save of [T,T,T,T] gives local [F,F,F,F] while ConstantScript keeps its values.
		// allIngredients is then forced false for the new run.
		allIngredients = true;
		foreach(bool ingredient in collectedIngredients)
			if (!ingredient)
				allIngredients = false;
		
		if (allIngredients) {
			for (int i = 0; i < collectedIngredients.Length; i++)
				collectedIngredients[i] = false;
		}
		
		allIngredients = false;
		allIngredientsDone = false;
		
		bonusLevelStatic = bonusLevel;
		
		// The menu reuses its in-scene menuPause object; other scenes instantiate pauseSet. In
		// both cases the panel is placed at z -19 and starts inactive.
		if (Application.loadedLevelName != "menu") {
			pauseObj = (GameObject)Instantiate(pauseSet, new Vector3(0, 0, -19), Quaternion.identity);
			pauseObj.SetActive(false);
		} else {
			pauseObj = menuPause;
			pauseObj.transform.position = new Vector3(0, 0, -19);
			pauseObj.SetActive(false);
		}
		
		exitLevel = false;
		
		waveStatic = wave;
		
		// Stores the lava's starting height, which FixedUpdate's cosine offset is measured from.
		if (lavaFlow)
			initialLavaPos = lavaFlow.position.y;
		
		// The character-swap sprite stays hidden until finalIngredients[16] is set.
		if (swapSprite && !ConstantScript.finalIngredients[16])
			swapSprite.gameObject.SetActive(false);
		
		// The cutscene keeps only the character currently being played.
		if (Application.loadedLevelName == "charnelgroundcutscene") {
			if (ConstantScript.isFriend)
				charnelWaffle.SetActive(false);
			else
				charnelFriend.SetActive(false);
		}
		
		// Counts how many levels have their final ingredient. Gate i opens once that count reaches
		// hubGateNum[i]; with 3 completed and thresholds [2,5], only the first gate opens.
		// hubGateNum must be at least as long as hubGates.
		if (Application.loadedLevelName == "hub") {
			int completed = 0;
			for (int i = 0; i < ConstantScript.levelIngredients.Length; i++)
				if (ConstantScript.finalIngredients[i])
					completed++;
			for (int i = 0; i < hubGates.Length; i++)
				if (completed >= hubGateNum[i])
					hubGates[i].SetActive(false);
		}
	}
	
	// Update is called once per frame
	public void Update () {
		// On the menu, any key or ConstantScript.started opens the panel after 500 ms on screen.
		// Elsewhere, Pause toggles it. While open, Cancel or right click closes it unless the
		// exit, stats or settings sub-panel is open. Confirm or left click also closes it when
		// entry 0 is selected and neither settings nor stats is open.
		if ((Application.loadedLevelName == "menu" && (Input.anyKeyDown || ConstantScript.started) && !wantsToPause && menuTime > 500)
			|| (Application.loadedLevelName != "menu" && (Input.GetButtonDown("Pause") || (wantsToPause && ((Input.GetButtonDown("Cancel") || Input.GetMouseButtonDown(1)) && !((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).exitConfirm && !((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).statsConfirm && !((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).settingsConfirm) || ((Input.GetButtonDown("Confirm") || Input.GetMouseButtonDown(0)) && ((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).selected == 0 && wantsToPause && !((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).settingsConfirm && !((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).statsConfirm))))) {
			wantsToPause = !wantsToPause;
			
			// A toggle made during a black or white fade always ends with the panel closed.
			if (ConstantScript.fadeBlackTime > 0 || ConstantScript.fadeWhiteTime > 0)
				wantsToPause = false;
			
			// Closing clears every sub-panel flag, so the next open does not resume inside a
			// sub-panel.
			if (!wantsToPause) { // reset on close
				((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).exitConfirm = false;
				((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).statsConfirm = false;
				((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).settingsConfirm = false;
				((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).graphicsConfirm = false;
				((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).resConfirm = false;
				((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).audioConfirm = false;
				((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).controlConfirm = false;
				((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).saveConfirm = false;
				((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).deleteSaveConfirm = false;
			}
		}
		
		// Opens the panel only once per opening: it resets the selection, plays the enter clip,
		// pauses music outside the menu, and marks the game as started.
		if (wantsToPause && !pauseObj.activeSelf) {
			pauseObj.SetActive(true);
			
			((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).selected = 0;
			((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).selectPrev = 0;
			
			((AudioSource)pauseObj.GetComponent(typeof(AudioSource))).clip = ((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).enterClip;
			((AudioSource)pauseObj.GetComponent(typeof(AudioSource))).Play();
			
			if (Application.loadedLevelName != "menu")
				ConstantScript.staticMusic.Pause();
			
			ConstantScript.started = true;
		}
		
		// Forces the panel closed. Once the slide-out finishes and no load is pending, it starts a
		// white fade to the hub, or to the menu from the hub. Clearing loadDone keeps this from
		// firing again on the next frame.
		if (exitLevel) {
			wantsToPause = false;
			
			if (!paused && ConstantScript.loadDone) {
				ConstantScript.fadeBlackTime = 0;
				ConstantScript.fadeWhiteTime = Mathf.PI*100;
				ConstantScript.loadDone = false;
				ConstantScript.targetLevel = Application.loadedLevelName == "hub" ? "menu" : "hub";
			}
		}
		
		if (!wantsToPause && pauseObj.activeSelf){
			// The step is 0.002 + (1 - pauseLerp) * 0.1 per frame and is not scaled by delta. It
			// starts slow near 1 (1 → 0.998) and speeds up as the panel drops.
			pauseLerp = Mathf.Max(0, pauseLerp - 0.002f - (1 - pauseLerp) * 0.1f);
			
			// The exit clip starts during the first frames of closing, while pauseLerp is still
			// above 0.99, and is not restarted while it plays.
			if (!((AudioSource)pauseObj.GetComponent(typeof(AudioSource))).isPlaying || ((AudioSource)pauseObj.GetComponent(typeof(AudioSource))).clip != ((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).exitClip)
				if (pauseLerp > 0.99f) {
					((AudioSource)pauseObj.GetComponent(typeof(AudioSource))).clip = ((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).exitClip;
					((AudioSource)pauseObj.GetComponent(typeof(AudioSource))).Play();
				}
			
			// When fully closed, the panel is hidden, its flags are reset, and music resumes if
			// its volume is above 0 and it is not already playing.
			if (pauseLerp < 0.001f) {
				pauseObj.SetActive(false);
				
				((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).selected = 0;
				((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).exitConfirm = false;
				((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).statsConfirm = false;
				((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).settingsConfirm = false;
				((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).graphicsConfirm = false;
				((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).resConfirm = false;
				((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).audioConfirm = false;
				((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).controlConfirm = false;
				((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).saveConfirm = false;
				((PauseScript)pauseObj.GetComponent(typeof(PauseScript))).deleteSaveConfirm = false;
				
				if (ConstantScript.musicVolume > 0 && !ConstantScript.staticMusic.isPlaying) {
					ConstantScript.staticMusic.Play();
					ConstantScript.staticMusic.loop = true;
				}
			}
		}
		if (pauseObj.activeSelf) {
			if (wantsToPause)
				pauseLerp = Mathf.Min(1, pauseLerp + (0.002f + (1 - pauseLerp) * 0.1f) * (!ConstantScript.vsyncOn ? 1 : 4));
			
			// Keeps the panel on the camera's x and slides its y between 50 below and 1 above the
			// camera.
			pauseObj.transform.position = new Vector3(cam.position.x, pauseObj.transform.position.y, pauseObj.transform.position.z);
			pauseObj.transform.position = new Vector3(pauseObj.transform.position.x, Mathf.Lerp(cam.position.y-50, cam.position.y+1, pauseLerp), pauseObj.transform.position.z);
		}
		// paused turns true as soon as the panel is requested and stays true until the slide-out
		// ends, so the game stays frozen while the panel leaves.
		paused = wantsToPause ? true : (pauseLerp < 0.001f ? false : paused);
		
		// The menu keeps running at full speed while its panel is open.
		Time.timeScale = paused && Application.loadedLevelName != "menu" ? 0 : 1;
		
		// Releases the captured pause texture and clears the renderer's sprite once the game is
		// unpaused.
		if (!paused && pauseTex) {
			((SpriteRenderer)pauseRend.GetComponent(typeof(SpriteRenderer))).sprite = null;
			Destroy(pauseTex);
			pauseTex = null;
		}
		
		// Exiting needs a live, grounded player and no fade in progress.
		if (playerStatic)
			canExit = (!((CharacterScript)playerStatic.GetComponent(typeof(CharacterScript))).dead && ((CharacterScript)playerStatic.GetComponent(typeof(CharacterScript))).grounded && ConstantScript.fadeBlackTime == 0 && ConstantScript.fadeWhiteTime == 0);
		else
			canExit = false;
		
		// The hub, menu, cutscenes and credits allow exiting whenever no fade is running, whatever
		// the player's state.
		if (Application.loadedLevelName == "hub"
			|| Application.loadedLevelName == "menu"
			|| Application.loadedLevelName == "charnelgroundcutscene"
			|| Application.loadedLevelName == "lifetimecutscene"
			|| Application.loadedLevelName == "credits")
			if (ConstantScript.fadeBlackTime == 0 && ConstantScript.fadeWhiteTime == 0)
				canExit = true;
		
		delta = Time.deltaTime * (1000 * Time.timeScale);
		frameDelta = Time.deltaTime * (1000);
		
		// Points the camera back at the player if it has lost its target, unless the player is
		// dead.
		if (playerStatic) {
			if (!((CameraScript)cam.GetComponent(typeof(CameraScript))).target && !((CharacterScript)playerStatic.GetComponent(typeof(CharacterScript))).dead)
				((CameraScript)cam.GetComponent(typeof(CameraScript))).target = playerStatic;
			
			// Pressing Restart, or autoRestart, while dead cuts a longer pending reload countdown
			// down to 10 ms.
			if (Input.GetButtonDown("Restart") || ConstantScript.autoRestart) {
				if (((CharacterScript)playerStatic.GetComponent(typeof(CharacterScript))).dead && reloadTime > 10)
					reloadTime = 10;
			}
		}
		
		if(Input.GetButton("Show Ingredients"))
				hudShowTime = 3000;
		
		// holdReload grows with scaled delta, so holding Restart during the pause does not count.
		if(Input.GetButton("Restart"))
				holdReload = holdReload + delta;
		else
				holdReload = 0;
		
		if(holdReload > 500) {
				reloadTime = 0;
				holdReload = 0;
		}
		
		// A white fade cancels any pending reload, so the two transitions cannot both start.
		if (ConstantScript.fadeWhiteTime > 0)
			reloadTime = -1;
		
		// Mathf.Max clamps the countdown to exactly 0 so the next branch can match it. The reload
		// then runs only when not every ingredient is collected or the level is a bonus level, and
		// never in the hub or menu. An empty targetLevel means the current scene is reloaded, and
		// resetting to -1 makes this run once.
		if(reloadTime > 0)
			reloadTime = Mathf.Max(0, reloadTime - delta);
		else if (reloadTime == 0 && (!allIngredients || bonusLevel))
			if (Application.loadedLevelName != "hub" && Application.loadedLevelName != "menu") {
				ConstantScript.fadeBlackTime = Mathf.PI*100;
				ConstantScript.loadDone = false;
				ConstantScript.targetLevel = "";
				reloadTime = -1;
			}
			
		// readyReload triggers the actual load. With GlobalConstant present, level progress is
		// saved first, except in the menu, in the hub or after the save was deleted. The load then
		// goes to targetLevel, or to the current scene if targetLevel is empty. Without
		// GlobalConstant, Restart simply reloads the current scene by index.
		if (ConstantScript.readyReload || (Input.GetButtonDown("Restart") && !GameObject.Find("GlobalConstant"))) {
			if (GameObject.Find("GlobalConstant")) {
				if (Application.loadedLevelName != "menu" && Application.loadedLevelName != "hub" && !ConstantScript.saveDeleted)
					SaveData();
				
				Application.LoadLevel(ConstantScript.targetLevel != "" ? ConstantScript.targetLevel : Application.loadedLevelName);
			} else
				Application.LoadLevel(Application.loadedLevel);
			// Restores normal time and hides the HUD so the loaded scene starts unpaused.
			Time.timeScale = 1;
			
			hudShowTime = 0;
			
			ConstantScript.loadDone = true;
			ConstantScript.readyReload = false;
		}
		
		// Keeps the fall trigger under the player horizontally while keeping its own height.
		if (playerStatic && fallTrigger)
			fallTrigger.position = new Vector3(playerStatic.position.x, fallTrigger.position.y, fallTrigger.position.z);
		
		if (Application.loadedLevelName != "menu") {
			// hudPos moves toward 6 at 0.02 per ms while the HUD is hidden, which is always the
			// case in bonus levels and the hub, and toward 0 at 0.05 per ms while it is shown. In
			// a 16.7 ms frame that is about 0.33 and 0.83, so the HUD slides in within roughly 8
			// frames.
			hudShowTime = Mathf.Max(0, hudShowTime - delta);
			
			hudPos = hudShowTime <= 0 || bonusLevel || Application.loadedLevelName == "hub" ? Mathf.Min(6, hudPos + 0.02f * delta) : Mathf.Max(0, hudPos - 0.05f * delta);
			
			float pos = 18 + hudPos;
			hud.localPosition = new Vector3(hud.localPosition.x, pos, hud.localPosition.z);
		}
		
		if (mixing) {
			if (!mixingDone) {
				// The flight advances only while the player is grounded. mixingDone is assumed
				// true and then cleared by any ingredient still short of 1.
				if (((CharacterScript)playerStatic.GetComponent(typeof(CharacterScript))).grounded) {
					mixingDone = true;
					
					for (int i = 0; i < bonusIngredients.Length; i++) {
						if (!bonusIngredients[i].gameObject.activeSelf && mixTime[i] < 1)
							bonusIngredients[i].gameObject.SetActive(true);
						
						// Ingredient 0 always advances. Each later one waits until its predecessor
						// is 0.2 ahead or has arrived, which spaces the flights out. The rate of
						// 0.0005 + mixTime * 0.001 per ms accelerates: from 0, a 16.7 ms frame
						// adds about 0.0083.
						if (i == 0)
							mixTime[i] = Mathf.Min(1, mixTime[i] + (0.0005f + mixTime[i] * 0.001f) * delta);
						else if (mixTime[i-1] > mixTime[i]+0.2f || mixTime[i-1] == 1)
							mixTime[i] = Mathf.Min(1, mixTime[i] + (0.0005f + mixTime[i] * 0.001f) * delta);
						
						// Plays the launch sound once during the first 5% of the flight, pitched
						// to the time scale.
						if (mixTime[i] > 0 && mixTime[i] < 0.05f && !((AudioSource)bonusIngredients[i].GetComponent(typeof(AudioSource))).isPlaying) {
							((AudioSource)bonusIngredients[i].GetComponent(typeof(AudioSource))).Play();
							((AudioSource)bonusIngredients[i].GetComponent(typeof(AudioSource))).pitch = Time.timeScale;
						}
						
						// The ingredient grows over the first 10% of the flight and shrinks over
						// the last 10%: scale 0.5 at 0.05, 1 at 0.5, and 0.3 at 0.97. y is then
						// copied from x so the scale stays uniform.
						float scale = Mathf.Clamp01(mixTime[i]*10) * Mathf.Clamp01((1-mixTime[i])*10);
						bonusIngredients[i].localScale = new Vector3(scale, bonusIngredients[i].localScale.y, bonusIngredients[i].localScale.z);
						bonusIngredients[i].localScale = new Vector3(bonusIngredients[i].localScale.x, bonusIngredients[i].localScale.x, bonusIngredients[i].localScale.z);
						
						// x moves linearly from the player to the bowl while y arcs along a sine
						// curve, peaking 5 above the bowl at the halfway point.
						float xPos = Mathf.Lerp(playerStatic.position.x, bowl.position.x, mixTime[i]);
						bonusIngredients[i].position = new Vector3(xPos, bonusIngredients[i].position.y, bonusIngredients[i].position.z);
						
						float yPos = bowl.position.y + Mathf.Sin(mixTime[i]*Mathf.PI)*5;
						bonusIngredients[i].position = new Vector3(bonusIngredients[i].position.x, yPos, bonusIngredients[i].position.z);
						
						if (mixTime[i] < 1)
							mixingDone = false;
						else {
							// On arrival the bowl's matching particle effect and sound start once,
							// guarded by isPlaying, and the ingredient is hidden.
							if (!bowlParticles[i].isPlaying) {
								bowlParticles[i].Play();
								
								((AudioSource)bowlParticles[i].GetComponent(typeof(AudioSource))).Play();
								((AudioSource)bowlParticles[i].GetComponent(typeof(AudioSource))).pitch = Time.timeScale;
							}
							bonusIngredients[i].gameObject.SetActive(false);
						}
					}
				}
			
			} else {
				// After all ingredients land, mixDelay counts down from 1000 ms. In the two listed
				// bonus scenes, once it drops below 200 the final ingredient is recorded and a
				// white fade to the matching cutscene starts. The fadeWhiteTime check makes this
				// fire only once.
				mixDelay = Mathf.Max(0, mixDelay - delta);
				
				if (ConstantScript.fadeWhiteTime == 0)
					if (Application.loadedLevelName == "charnelgroundbonus" || (Application.loadedLevelName == "lifetimebonus" && !ConstantScript.isFriend))
						if (mixDelay < 200) {
							ConstantScript.finalIngredients[levelIndex] = true;
							ConstantScript.fadeBlackTime = 0;
							ConstantScript.fadeWhiteTime = Mathf.PI*100;
							ConstantScript.loadDone = false;
							ConstantScript.targetLevel = Application.loadedLevelName == "charnelgroundbonus" ? "charnelgroundcutscene" : "lifetimecutscene";
						}
			}
			
			// When the delay expires, mixTime[0] is reused to fly the final ingredient from the
			// bowl back to the player, falling from 1 to 0 with the same growth and shrink curve.
			// Its sound plays right after it leaves, while mixTime[0] is above 0.95.
			if (mixDelay == 0)
				if (mixTime[0] > 0) {
					finalIngredient.gameObject.SetActive(true);
					
					mixTime[0] = Mathf.Max(0, mixTime[0] - (0.0005f + (1 - mixTime[0]) * 0.001f) * delta);
					
					float xPos = Mathf.Lerp(playerStatic.position.x, bowl.position.x, mixTime[0]);
					finalIngredient.position = new Vector3(xPos, finalIngredient.position.y, finalIngredient.position.z);
					
					float yPos = bowl.position.y + Mathf.Sin(mixTime[0]*Mathf.PI)*5;
					finalIngredient.position = new Vector3(finalIngredient.position.x, yPos, finalIngredient.position.z);
					
					float scale = Mathf.Clamp01((1-mixTime[0])*10) * Mathf.Clamp01(mixTime[0]*10);
					finalIngredient.localScale = new Vector3(scale, finalIngredient.localScale.y, finalIngredient.localScale.z);
					finalIngredient.localScale = new Vector3(finalIngredient.localScale.x, finalIngredient.localScale.x, finalIngredient.localScale.z);
					
					if (mixTime[0] > 0.95f && mixTime[0] < 1 && !((AudioSource)finalIngredient.GetComponent(typeof(AudioSource))).isPlaying) {
						((AudioSource)finalIngredient.GetComponent(typeof(AudioSource))).Play();
						((AudioSource)finalIngredient.GetComponent(typeof(AudioSource))).pitch = Time.timeScale;
					}
				} else {
					// When the final ingredient reaches the player, its particle effect is
					// detached so that deactivating the ingredient does not also deactivate the
					// effect. The effect then plays, the level's final ingredient is recorded, and
					// mixing ends.
					if (ConstantScript.mirrorMode)
						finalIngredientParticle.gameObject.layer = 0;
					
					finalIngredientParticle.transform.parent = null;
					finalIngredientParticle.Play();
					((AudioSource)finalIngredientParticle.GetComponent(typeof(AudioSource))).Play();
					((AudioSource)finalIngredientParticle.GetComponent(typeof(AudioSource))).pitch = Time.timeScale;
					
					finalIngredient.gameObject.SetActive(false);
					ConstantScript.finalIngredients[levelIndex] = true;
					
					mixing = false;
				}
		}
		
		// Optional particle objects are switched every frame to match the moreParticles setting.
		if (disableParticles != null)
			foreach (GameObject particle in disableParticles)
				particle.SetActive(ConstantScript.moreParticles);
		
		if (Application.loadedLevelName == "menu") {
			// Time on the menu, used for the 500 ms guard before a key can open the panel.
			menuTime += delta;
			
			// The title and start button are hidden once the panel is opened with the title raised
			// above 49, or once the game has been entered.
			if ((wantsToPause && title.position.y > 49) || (ConstantScript.started && ConstantScript.gameEntered)) {
				title.gameObject.SetActive(false);
				menuButtonText.transform.parent.gameObject.SetActive(false);
			}
			
			if (!wantsToPause)
			if (title.position.y > 49 && !ConstantScript.started && !ConstantScript.gameEntered && !((AudioSource)title.GetComponent(typeof(AudioSource))).isPlaying)
				((AudioSource)title.GetComponent(typeof(AudioSource))).Play();
			
			// Both the start button and the title ease toward their targets by a fraction of 0.01
			// * delta each frame, about 0.17 at 60 fps. The button moves to -15, or -50 while
			// paused; the title moves to 10, or 50 while paused.
			menuButtonText.transform.parent.position = new Vector3(menuButtonText.transform.parent.position.x, Mathf.Lerp(menuButtonText.transform.parent.position.y, (wantsToPause ? -50 : -15), 0.01f * delta), menuButtonText.transform.parent.position.z);
			
			// The button's alpha pulses as 0.2 + |sin(2t)|, clamped to 1, so it never drops below
			// 0.2 and repeats every π/2 seconds.
			float alpha = Mathf.Clamp01(0.2f + Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad*2)));
			Color tempAlpha = menuButtonText.color;
			tempAlpha.a = alpha;
			menuButtonText.color = tempAlpha;
			
			title.position = new Vector3(title.position.x, Mathf.Lerp(title.position.y, (wantsToPause ? 50 : 10), 0.01f * delta), title.position.z);
		}
		
		// Listed sounds pause with the game and start again whenever they are not playing.
		if (pauseSounds != null)
			foreach (AudioSource aud in pauseSounds)
				if (paused)
					aud.Pause();
				else if (!aud.isPlaying)
					aud.Play();
		
		// Ambient audio is used only when music volume is 0, and its pitch follows the time scale.
		if (ambiance)
			if (ConstantScript.musicVolume == 0) {
				((Behaviour)ambiance).enabled = true;
				if (paused && Application.loadedLevelName != "menu")
					ambiance.Pause();
				else if (!ambiance.isPlaying)
					ambiance.Play();
				else
					ambiance.pitch = Time.timeScale;
			} else
				((Behaviour)ambiance).enabled = false;
		
		// The cursor is shown while the pause panel is requested or still closing, and always on
		// the menu.
		Screen.showCursor = (wantsToPause || paused || Application.loadedLevelName == "menu");
			
		// In the hub's swap zone (x above 5, y above 153) the swap sprite fades toward alpha 0.7.
		// With finalIngredients[16] set, Show Ingredients idles the current character, switches to
		// the other one, saves the choice under "isFriend" and retargets the camera. The return
		// skips the fade-out line, which otherwise eases the sprite's alpha toward 0.
		if (Application.loadedLevelName == "hub" && playerStatic && ((GameObject)swapSprite.gameObject).activeSelf) {
			if (playerStatic.position.x > 5)
				if (playerStatic.position.y > 153) {
					swapSprite.color = new Color(swapSprite.color.r, swapSprite.color.g, swapSprite.color.b, Mathf.Lerp(swapSprite.color.a, 0.7f, 0.01f * delta));
					
					if (ConstantScript.finalIngredients[16] && Input.GetButtonDown("Show Ingredients")) {
						((CharacterScript)playerStatic.GetComponent(typeof(CharacterScript))).idle = true;
						playerStatic = !ConstantScript.isFriend ? friend : waffle;
						((CharacterScript)playerStatic.GetComponent(typeof(CharacterScript))).idle = false;
						
						ConstantScript.isFriend = !ConstantScript.isFriend;
						PlayerPrefs.SetInt("isFriend", !ConstantScript.isFriend ? 0 : 1);
						
						((CameraScript)cam.GetComponent(typeof(CameraScript))).target = playerStatic;
					}
					
					return;
				}
				swapSprite.color = new Color(swapSprite.color.r, swapSprite.color.g, swapSprite.color.b, Mathf.Lerp(swapSprite.color.a, 0, 0.01f * delta));
		}
	}
	
	// FixedUpdate is called once per frame with each fixed timestep
	public void FixedUpdate() {
		fixedDelta = Time.fixedDeltaTime*100;
		
		// The secret exit appears once, at the player's position offset 0.05 along z. It appears
		// in ordinary levels after all ingredients are collected, and in bonus levels after mixing
		// has both finished and been switched off.
		if (secretExit && playerStatic)
			if ((allIngredients || allIngredientsDone) && !bonusLevel || (bonusLevel && !mixing && mixingDone))
				if (!secretExit.activeSelf) {
					secretExit.SetActive(true);
					secretExit.transform.position = playerStatic.position;
					secretExit.transform.position = new Vector3(secretExit.transform.position.x, secretExit.transform.position.y, playerStatic.position.z + 0.05f);
					
					((WaffleIronScript)secretExit.GetComponent(typeof(WaffleIronScript))).snd = (AudioSource)((WaffleIronScript)secretExit.GetComponent(typeof(WaffleIronScript))).rend.GetComponent(typeof(AudioSource));
				}
		
		if (wave) {
			// The wave moves by its flow's x times 0.3 * waveSpeed * fixedDelta each step. Past x
			// 460 its speed drops by 0.001 * fixedDelta per step, so with fixedDelta 2 it stops
			// after 500 steps.
			wave.position = new Vector3(wave.position.x + ((WaterScript)wave.GetComponent(typeof(WaterScript))).flow.x*0.3f*waveSpeed*fixedDelta, wave.position.y, wave.position.z);
			
			if (wave.position.x > 460)
				waveSpeed = Mathf.Max(0, waveSpeed - 0.001f * fixedDelta);
		}
		
		if (lavaFlow) {
			// The lava's height is the starting y plus (cos((t - 2) * f) - 1) * 17, with f = 1 in
			// lakefirebonus and 0.5 elsewhere. It peaks at the starting height when t = 2 and
			// sinks to 34 below it. Pitch follows the same cosine, from 1.3 at the peak to 0.7 at
			// the bottom.
			lavaFlow.position = new Vector3(lavaFlow.position.x, initialLavaPos + (Mathf.Cos((Time.timeSinceLevelLoad-2) * (Application.loadedLevelName != "lakefirebonus" ? 0.5f : 1)) - 1)*17, lavaFlow.position.z);
			
			((AudioSource)lavaFlow.GetComponent(typeof(AudioSource))).pitch = 1 + Mathf.Cos((Time.timeSinceLevelLoad-2) * (Application.loadedLevelName != "lakefirebonus" ? 0.5f : 1)) * 0.3f;
		}
	}
	
	public void SaveData()
	{
			// Writes only while ConstantScript.save is set, then clears it, so repeated calls
			// write once. For levelIndex 2 the keys are "2,0" to "2,3" for the ingredients, "2,4"
			// for the final ingredient and "2,done", each stored as 1 or 0.
			if (ConstantScript.save) {
				PlayerPrefs.SetInt(levelIndex.ToString() + ",0", ConstantScript.levelIngredients[levelIndex].ingredients[0] ? 1 : 0);
				PlayerPrefs.SetInt(levelIndex.ToString() + ",1", ConstantScript.levelIngredients[levelIndex].ingredients[1] ? 1 : 0);
				PlayerPrefs.SetInt(levelIndex.ToString() + ",2", ConstantScript.levelIngredients[levelIndex].ingredients[2] ? 1 : 0);
				PlayerPrefs.SetInt(levelIndex.ToString() + ",3", ConstantScript.levelIngredients[levelIndex].ingredients[3] ? 1 : 0);
				PlayerPrefs.SetInt(levelIndex.ToString() + ",4", ConstantScript.finalIngredients[levelIndex] ? 1 : 0);
				PlayerPrefs.SetInt(levelIndex.ToString() + ",done", ConstantScript.completedLevels[levelIndex] ? 1 : 0);
				
				ConstantScript.save = false;
			}
	}
	
	public void LoadData()
	{
			// A key that is missing reads as 0 and therefore as false. This method does not read
			// the ",done" key.
			ConstantScript.levelIngredients[levelIndex].ingredients[0] = PlayerPrefs.GetInt(levelIndex.ToString() + ",0") == 1;
			ConstantScript.levelIngredients[levelIndex].ingredients[1] = PlayerPrefs.GetInt(levelIndex.ToString() + ",1") == 1;
			ConstantScript.levelIngredients[levelIndex].ingredients[2] = PlayerPrefs.GetInt(levelIndex.ToString() + ",2") == 1;
			ConstantScript.levelIngredients[levelIndex].ingredients[3] = PlayerPrefs.GetInt(levelIndex.ToString() + ",3") == 1;
			ConstantScript.finalIngredients[levelIndex] = PlayerPrefs.GetInt(levelIndex.ToString() + ",4") == 1;
	}
	
	public void LoadAllData()
	{
		// Reads the same keys for every level index. finalIngredients and completedLevels must be
		// at least as long as levelIngredients.
		for (int i = 0; i < ConstantScript.levelIngredients.Length; i++) {
			ConstantScript.levelIngredients[i].ingredients[0] = PlayerPrefs.GetInt(i.ToString() + ",0") == 1;
			ConstantScript.levelIngredients[i].ingredients[1] = PlayerPrefs.GetInt(i.ToString() + ",1") == 1;
			ConstantScript.levelIngredients[i].ingredients[2] = PlayerPrefs.GetInt(i.ToString() + ",2") == 1;
			ConstantScript.levelIngredients[i].ingredients[3] = PlayerPrefs.GetInt(i.ToString() + ",3") == 1;
			ConstantScript.finalIngredients[i] = PlayerPrefs.GetInt(i.ToString() + ",4") == 1;
			ConstantScript.completedLevels[i] = PlayerPrefs.GetInt(i.ToString() + ",done") == 1;
		}
	}
	
	public void Main() {
		// Start reads staticIngredients and collectedIngredients, which are set here, so this
		// method must run before Start.
		camStatic = cam;
		
		trainSpeedStatic = trainSpeed;
		
		fallLimitStatic = fallLimit;
		
		staticIngredients = hudIngredients;
		// Every slot starts uncollected; Start then fills the slots from saved data in ordinary
		// levels.
		collectedIngredients = new bool[staticIngredients.Length];
		
		darkBackStatic = darkBack;
		darkBackSprite = darkBackSpriteSet;
		darkBackOffset = darkBackOffsetSet;
		
		darkCharStatic = darkChar;
		
		levelIndex = levelIndexSet;
		
		// Creates a hidden holder on layer 26 with a SpriteRenderer for the pause texture; Update
		// clears its sprite once the game is unpaused.
		pauseRend = new GameObject();
		pauseRend.AddComponent(typeof(SpriteRenderer));
		pauseRend.layer = 26;
		pauseRend.SetActive(false);
		
		musicStatic = music;
		
		lavaFlowStatic = lavaFlow;
	}
}
