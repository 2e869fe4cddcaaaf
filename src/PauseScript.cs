/*
 * Runs a four-square pause menu whose pages are chosen by a set of boolean flags: an exit
 * confirmation, a stats page, and a settings page with graphics (plus a nested resolution page),
 * audio, controls and save-deletion sub-pages. Each frame, Update reads keyboard or mouse input to
 * move the selection among squares 0 to 3. It then runs a fixed sequence of confirm and cancel
 * checks that set or clear those flags and change options held in ConstantScript and PlayerPrefs.
 * The order of those checks matters, because a flag set earlier in a frame can satisfy a later
 * check in the same frame. Last, Update fades texts in or out with the Fade helpers according to
 * the flags, and shrinks the highlight overlay of a chosen square.
 */
using UnityEngine;

[System.Serializable]
public class PauseScript : MonoBehaviour {
	
	
    /// <summary>
    /// Index of the highlighted square, 0 to 3. The keyboard layout treats 0 and 1 as the top row
    /// and 2 and 3 as the bottom row.
    /// </summary>
    [System.NonSerialized]
    public int selected = 0;
    /// <summary>
    /// Copy of selected taken at the start of each Update, so a change made during the frame can
    /// play the cursor sound.
    /// </summary>
    [System.NonSerialized]
    public int selectPrev = 0;
    /// <summary>
    /// Clickable squares; Start reads the first four, so the array needs at least four entries.
    /// </summary>
    public SpriteRenderer[] squares;
    /// <summary>
    /// Overlay copies of the first four squares, created in Start. They flash to full alpha on a
    /// confirm and then shrink and fade at the end of Update.
    /// </summary>
    private GameObject[] selectSquares = new GameObject[4];
    /// <summary>
    /// Square tint when not selected; selectedColor is used while highlighted, and confirmColor
    /// while the confirm input is held on a square that can be chosen.
    /// </summary>
    public Color initialColor;
    public Color selectedColor;
    public Color confirmColor;
    /// <summary>
    /// Each text renderer needs a TextMesh on the same object, because the Fade helpers and Update
    /// read and write its color and text through GetComponent.
    /// </summary>
    public MeshRenderer resumeText;
    public MeshRenderer exitText;
    public MeshRenderer menuText;
    public MeshRenderer confirmText;
    public MeshRenderer yesText;
    public MeshRenderer noText;
    public MeshRenderer statsText;
    public MeshRenderer settingsText;
    public MeshRenderer graphicsText;
    public MeshRenderer audioText;
    public MeshRenderer controlsText;
    public MeshRenderer saveText;
    public MeshRenderer resolutionText;
    public MeshRenderer fullscreenText;
    public MeshRenderer vsyncText;
    public MeshRenderer particleText;
    public MeshRenderer glowText;
    public MeshRenderer sizeText;
    public MeshRenderer sfxText;
    public MeshRenderer musicText;
    public MeshRenderer autoText;
    public MeshRenderer toggleText;
    public MeshRenderer restartText;
    public MeshRenderer deleteSaveText;
    public MeshRenderer ingredientText;
    public MeshRenderer foodText;
    public MeshRenderer percentText;
    public SpriteRenderer ingredientSprite;
    public SpriteRenderer foodSprite;
    public MeshRenderer timeText;
    public MeshRenderer deathText;
    public MeshRenderer jumpText;
    /// <summary>
    /// Page flags. resConfirm only matters under graphicsConfirm, and deleteSaveConfirm only under
    /// saveConfirm. The graphics, audio, control and save flags are sub-pages of settingsConfirm,
    /// and cancel clears them one level at a time.
    /// </summary>
    [System.NonSerialized]
    public bool exitConfirm = false;
    [System.NonSerialized]
    public bool statsConfirm = false;
    [System.NonSerialized]
    public bool settingsConfirm = false;
    [System.NonSerialized]
    public bool graphicsConfirm = false;
    [System.NonSerialized]
    public bool audioConfirm = false;
    [System.NonSerialized]
    public bool resConfirm = false;
    [System.NonSerialized]
    public bool controlConfirm = false;
    [System.NonSerialized]
    public bool saveConfirm = false;
    [System.NonSerialized]
    public bool deleteSaveConfirm = false;
    public AudioClip cursorClip;
    public AudioClip confirmClip;
    public AudioClip cancelClip;
    public AudioClip enterClip;
    public AudioClip exitClip;
    /// <summary>
    /// Becomes true at the end of any frame with saveConfirm cleared, and false after a deletion.
    /// This stops the delete prompt from reopening while the save page stays open afterward.
    /// </summary>
    private bool canDeleteSave = false;
    /// <summary>
    /// Collection totals, recomputed each time the stats page is opened.
    /// </summary>
    private int ingredientCount = 0;
    private int foodCount = 0;
    private float percentCount = 0;
    /// <summary>
    /// Screen mouse position from the last handled frame. While it matches the current one, the
    /// mouse is treated as idle and keyboard navigation is used.
    /// </summary>
    private Vector3 mousePrev;
    /// <summary>
    /// Last raw axis values, used so that holding a direction moves the selection only once, until
    /// the axis returns to zero or reverses.
    /// </summary>
    private float prevX;
    private float prevY;
    /// <summary>
    /// Per-frame input results, recomputed in Update before any check uses them.
    /// </summary>
    private bool confirmButton = false;
    private bool cancelButton = false;
    /// <summary>
    /// True only when the mouse is over a square this frame; a left click counts as confirm only
    /// then.
    /// </summary>
    private bool mouseInside = false;
    /// <summary>
    /// Set when quitting from the menu scene, so the "Bye Bye" label is not overwritten by the
    /// Start/Continue label below.
    /// </summary>
    private bool quitting = false;
    /// <summary>
    /// Shows either the exit text or the menu text at full alpha, depending on the scene, so the
    /// first frame already has the right one visible. It then builds the overlay squares: each is a
    /// child of its square with the same sprite and layer, pushed 0.1 along local z and fully
    /// transparent until a confirm.
    /// </summary>
    public void Start () { //Set the colors for when coming from certain menus
        if (Application.loadedLevelName == "hub" || Application.loadedLevelName == "menu") {
            var exitColor = ((TextMesh)exitText.GetComponent (typeof(TextMesh))).color;
            exitColor.a = 0;
            ((TextMesh)exitText.GetComponent (typeof(TextMesh))).color = exitColor;
            var menuColor = ((TextMesh)menuText.GetComponent (typeof(TextMesh))).color;
            menuColor.a = 1;
            ((TextMesh)menuText.GetComponent (typeof(TextMesh))).color = menuColor;
        } else {
            var exitColor = ((TextMesh)exitText.GetComponent (typeof(TextMesh))).color;
            exitColor.a = 1;
            ((TextMesh)exitText.GetComponent (typeof(TextMesh))).color = exitColor;
            var menuColor = ((TextMesh)menuText.GetComponent (typeof(TextMesh))).color;
            menuColor.a = 0;
            ((TextMesh)menuText.GetComponent (typeof(TextMesh))).color = menuColor;
        }
        // Only four overlays are made, whatever the length of squares.
        for (int i = 0; i < selectSquares.Length; i++) {
            selectSquares[i] = new GameObject();
            selectSquares[i].layer = squares[i].gameObject.layer;
            selectSquares[i].AddComponent (typeof(SpriteRenderer));
            selectSquares[i].transform.parent = squares[i].transform;
            selectSquares[i].transform.localPosition = new Vector3(0,0,0.1f);
            ((SpriteRenderer)selectSquares[i].GetComponent (typeof(SpriteRenderer))).sprite = squares[i].sprite;
            ((SpriteRenderer)selectSquares[i].GetComponent (typeof(SpriteRenderer))).color = new Color(0,0,0,0);
        }
    }
    /// <summary>
    /// Each frame runs these steps in order: navigation, cursor sound, input sampling, square tint,
    /// confirm checks, cancel checks, text fades, and overlay shrink.
    /// </summary>
    public void Update () {
        // Cleared every frame; only the mouse branch below can set it again.
        mouseInside = false;
        selectPrev = selected;
        // Navigation only runs while ControlScript.wantsToPause is set. The confirm and cancel
        // handling further down runs every frame regardless.
        if (ControlScript.wantsToPause) {
            
            // The keyboard path is taken only when the mouse has not moved since the last handled
            // frame and the left button is up. Otherwise the mouse hover decides the selection.
            if (mousePrev == Input.mousePosition && !Input.GetMouseButton(0)) {
                
                // Horizontal moves stay within a row. For example, with selected 2 and a fresh
                // right press (prevX at or below 0), selected becomes 3; a press from 1 or 3 does
                // nothing.
                if (Input.GetAxisRaw("Horizontal") > 0 && prevX <= 0) {
                    if (selected == 0) { selected = 1; }
                    else if (selected == 2) { selected = 3; }
                } else if (Input.GetAxisRaw("Horizontal") < 0 && prevX >= 0) {
                    if (selected == 1) { selected = 0; }
                    else if (selected == 3) { selected = 2; }
                }
                        
                // Vertical moves stay within a column. Up moves from the bottom row (2, 3) to the
                // top (0, 1), and down does the reverse.
                if (Input.GetAxisRaw("Vertical") > 0 && prevY <= 0) {
                    if (selected == 2) { selected = 0; }
                    else if (selected == 3) { selected = 1; }
                } else if (Input.GetAxisRaw("Vertical") < 0 && prevY >= 0) {
                    if (selected == 0) { selected = 2; }
                    else if (selected == 1) { selected = 3; }
                }
            
                // The axis values are stored only in the keyboard branch, so after the mouse is
                // used, prevX and prevY still hold the last keyboard values.
                prevX = Input.GetAxisRaw ("Horizontal");
                prevY = Input.GetAxisRaw ("Vertical");
            } else {
                // The mouse screen position is turned into world space through the shared camera,
                // so it can be compared with the squares' world positions.
                var mousePos = new Vector3();
                mousePos = ControlScript.camStatic.camera.ScreenToWorldPoint(Input.mousePosition);
				// In mirror mode the x coordinate is negated to match the flipped view.
				if(ConstantScript.mirrorMode) {
					mousePos.x *= -1;
				}
                // This is a box hit test using each sprite's bounds extents as half-width and
                // half-height. If squares overlap, the highest matching index wins. If no square
                // is hit, selected keeps its value.
                for(int i = 0; i < squares.Length; i++) {
                    if (Mathf.Abs(mousePos.x - squares[i].transform.position.x) < squares[i].sprite.bounds.extents.x) {
                        if (Mathf.Abs (mousePos.y - squares[i].transform.position.y) < squares[i].sprite.bounds.extents.y) {
                            selected = i;
                            mouseInside = true;
                        }
                    }
                }
            }
            
            // Updated only while pausing is wanted, so the idle check compares against the last
            // frame the menu handled.
            mousePrev = Input.mousePosition;
        }
        
        // Any change of selection in this frame, from keyboard or mouse, plays the cursor clip
        // once.
        if (selected != selectPrev) {
            ((AudioSource)GetComponent (typeof(AudioSource))).clip = cursorClip;
            ((AudioSource)GetComponent (typeof(AudioSource))).Play();
        }
        
        // The button checks fire only on the frame the input goes down, so each press is handled
        // once. The right mouse button always counts as cancel.
        confirmButton = Input.GetButtonDown("Confirm") || (Input.GetMouseButtonDown(0) && mouseInside);
        cancelButton = Input.GetButtonDown("Cancel") || Input.GetMouseButtonDown(1);
        
        //Fade to the new color
        for (int i = 0; i < squares.Length; i++) squares[i].color = Color.Lerp (squares[i].color, 
        (selected != i ? initialColor : (((Input.GetButton ("Confirm") || (Input.GetMouseButton(0) && mouseInside)) && (selected != 1 || (selected == 1 && !deleteSaveConfirm && (settingsConfirm || statsConfirm || (ControlScript.canExit && !exitConfirm))))) ? confirmColor : selectedColor)), !ConstantScript.vsyncOn ? 0.1f : 0.4f);

        //Confirm something is being selected
        if (confirmButton) if (selected != 1 || (selected == 1 && !deleteSaveConfirm && (settingsConfirm || statsConfirm || (ControlScript.canExit && !exitConfirm)))) {
            // The chosen square's overlay jumps to full alpha; the loop at the end of Update then
            // shrinks and fades it. Square 1 is excluded while its action is unavailable, meaning
            // exit with canExit false or during the delete prompt.
            var squareColor = ((SpriteRenderer)selectSquares[selected].GetComponent (typeof(SpriteRenderer))).color;
            squareColor.a = 1;
            ((SpriteRenderer)selectSquares[selected].GetComponent (typeof(SpriteRenderer))).color = squareColor;
            ((AudioSource)GetComponent (typeof(AudioSource))).clip = confirmClip;
            ((AudioSource)GetComponent (typeof(AudioSource))).Play();
        }
        
        // Square 3 in the settings root opens the save page. This check runs before
        // settingsConfirm is set further down, so the same press that opens settings does not also
        // open the save page. The prompt text is rewritten here because a deletion replaces it.
        if (selected == 3 && confirmButton && !graphicsConfirm && !audioConfirm && !controlConfirm && !saveConfirm && settingsConfirm) {
            saveConfirm = true;
            ((TextMesh)deleteSaveText.GetComponent (typeof(TextMesh))).text = "Delete\nSave\nData\nand\nQuit?";
        }
        
        // Square 1 on the main page asks for exit confirmation, but only when
        // ControlScript.canExit allows it.
        if (selected == 1 && confirmButton && ControlScript.canExit && !settingsConfirm && !statsConfirm) {
            exitConfirm = true;
        }
            
        // Square 2 on the main page opens stats. It is blocked during exit confirmation, where
        // square 2 means yes.
        if (selected == 2 && confirmButton && !settingsConfirm && !exitConfirm) {
            statsConfirm = true;
            // The counters are reset before the loop, so reopening the page does not add the
            // totals twice.
            ingredientCount = 0; foodCount = 0; percentCount = 0;
            for (int i = 0; i < ConstantScript.levelIngredients.Length; i++) {
                // Each level holds four ingredient flags plus one final flag, and every set flag
                // adds 1.18 to the percentage. For example, 10 flags give 11.8, which is shown as
                // 11%.
                for (int j = 0; j < 4; j++) if (ConstantScript.levelIngredients[i].ingredients[j]) { ingredientCount++; percentCount += 1.18f; }
                if (ConstantScript.finalIngredients[i]) { foodCount++; percentCount += 1.18f; }
            }
        }
        
        //Select something
        if (selected == 0 && confirmButton && !settingsConfirm && !statsConfirm && Application.loadedLevelName == "menu") {
            // This runs only in the menu scene, where square 0 starts play; the flag is cleared
            // first so the menu stops taking input.
            ControlScript.wantsToPause = false;
            // Nothing happens unless ConstantScript.loadDone is set. This block fills in the fade
            // timers, clears loadDone and sets the target scene.
            if (ConstantScript.loadDone) { //Check if loading scripts have been run
                // With no save, or with Sprint held, the target is the intro behind a black fade.
                // Otherwise the target is the hub behind a white fade.
                if (!ConstantScript.saveExists || Input.GetButton("Sprint")) {
                    ConstantScript.fadeBlackTime = 314.15927f * 1;
                    ConstantScript.fadeWhiteTime = 0;
                    ConstantScript.loadDone = false;
                    ConstantScript.targetLevel = "intro";
                }
                else {
                    ConstantScript.fadeBlackTime = 0;
                    ConstantScript.fadeWhiteTime = 314.15927f * 1;
                    ConstantScript.loadDone = false;
                    ConstantScript.targetLevel = "hub";
                }
            }
        }
        
        // On the resolution page, square 0 steps through ConstantScript.resolutions and wraps past
        // the end. For example, with 3 entries, curRes 2 becomes 0. The choice is stored and
        // applied at once, keeping the current fullscreen state. This runs before resConfirm is
        // set below, so entering the page does not also step the resolution.
        if (selected == 0 && confirmButton && graphicsConfirm && resConfirm) { //Resolution select
            ConstantScript.curRes++;
            if (ConstantScript.curRes > ConstantScript.resolutions.Length - 1) ConstantScript.curRes = 0;
            PlayerPrefs.SetInt("curRes",ConstantScript.curRes);
            Screen.SetResolution((int)ConstantScript.resolutions[ConstantScript.curRes].x, (int)ConstantScript.resolutions[ConstantScript.curRes].y, Screen.fullScreen);
        }
        // On the controls page, squares 0 to 2 each flip one option and store it as 0 or 1. These
        // checks come before controlConfirm is set below, so opening the page does not flip
        // anything.
        if (selected == 0 && confirmButton && controlConfirm) { //Auto Walk/Run select
            ConstantScript.autoWalk = !ConstantScript.autoWalk;
            PlayerPrefs.SetInt("autoWalk",(!ConstantScript.autoWalk ? 0 : 1));
        }
        if (selected == 1 && confirmButton && controlConfirm) { //Toggle/Hold select
            ConstantScript.toggleWalk = !ConstantScript.toggleWalk;
            PlayerPrefs.SetInt("toggleWalk",(!ConstantScript.toggleWalk ? 0 : 1));
        }
        if (selected == 2 && confirmButton && controlConfirm) { //Auto Restart select
            ConstantScript.autoRestart = !ConstantScript.autoRestart;
            PlayerPrefs.SetInt("autoRestart",(!ConstantScript.autoRestart ? 0 : 1));
        }
        // Square 0 on the save page raises the yes/no prompt, but only if canDeleteSave is set.
        if (selected == 0 && confirmButton && saveConfirm && settingsConfirm && canDeleteSave) { //Save select
            deleteSaveConfirm = true;
        }
        
        
        // Square 0 on the graphics page opens the nested resolution page. This check sits above
        // the graphics-open check so one press cannot open both pages.
        if (selected == 0 && confirmButton && graphicsConfirm && !resConfirm && settingsConfirm) { //Resolution confirm
            resConfirm = true;
        }
        // Square 0 in the settings root opens graphics, and square 2 opens controls.
        if (selected == 0 && confirmButton && !graphicsConfirm && !resConfirm && !audioConfirm && !controlConfirm && !saveConfirm && settingsConfirm) { //Graphics confirm
            graphicsConfirm = true;
        }
        if (selected == 2 && confirmButton && !graphicsConfirm && !audioConfirm && !controlConfirm && !saveConfirm && settingsConfirm) {
            controlConfirm = true;
        }
        
        // On the graphics page without the resolution page, squares 1 to 3 toggle vsync, particles
        // and glow. Each toggle is stored in PlayerPrefs, and vsync is also applied through
        // QualitySettings.
        if (selected == 2 && confirmButton && graphicsConfirm && !resConfirm) { //Toggle particles select
            ConstantScript.moreParticles = !ConstantScript.moreParticles;
            PlayerPrefs.SetInt("moreParticles",(!ConstantScript.moreParticles ? 0 : 1));
        }
        if (selected == 3 && confirmButton && graphicsConfirm && !resConfirm) { //Toggle glow select
            ConstantScript.glow = !ConstantScript.glow;
            PlayerPrefs.SetInt("glow",(!ConstantScript.glow ? 0 : 1));
        } 
        // The vsync setting also changes the fade steps used throughout this script, so fades run
        // in fewer frames with it on.
        if (selected == 1 && confirmButton && graphicsConfirm && !resConfirm) { //Vsync on/off select
            ConstantScript.vsyncOn = !ConstantScript.vsyncOn;
            PlayerPrefs.SetInt("vsyncOn",(!ConstantScript.vsyncOn ? 0 : 1));
            QualitySettings.vSyncCount = (!ConstantScript.vsyncOn ? 0 : 1);
        }
        // On the resolution page, square 1 toggles fullscreen and applies it to Screen right away.
        if (selected == 1 && confirmButton && graphicsConfirm && resConfirm) { //Fullscreen on/off select
            ConstantScript.fullscreen = !ConstantScript.fullscreen;
            PlayerPrefs.SetInt("fullscreen",(!ConstantScript.fullscreen ? 0 : 1));
            Screen.fullScreen = ConstantScript.fullscreen;
        }
        // Each press lowers the volume by one and wraps from 0 to 10. For example, 0 becomes 10,
        // and 3 becomes 2, which gives AudioListener.volume 0.2.
        if (selected == 1 && confirmButton && audioConfirm) { //SFX volume select
            ConstantScript.sfxVolume --;
            if (ConstantScript.sfxVolume < 0) ConstantScript.sfxVolume = 10;
            PlayerPrefs.SetInt("sfxVolume",ConstantScript.sfxVolume);
            AudioListener.volume = (ConstantScript.sfxVolume * 0.1f);
        }
        // Music volume uses the same 0 to 10 cycle and is applied to the shared music source.
        if (selected == 0 && confirmButton && audioConfirm) { //Music volume select
            ConstantScript.musicVolume --;
            if (ConstantScript.musicVolume < 0) ConstantScript.musicVolume = 10;
            PlayerPrefs.SetInt("musicVolume",ConstantScript.musicVolume);
            ConstantScript.staticMusic.volume = (ConstantScript.musicVolume * 0.1f);
        }
        // Square 1 in the settings root opens audio. This comes after the volume checks, so
        // opening the page does not lower the SFX volume.
        if (selected == 1 && confirmButton && !audioConfirm && !graphicsConfirm && !controlConfirm && !saveConfirm && settingsConfirm) {
            audioConfirm = true;
        }
        
        // Square 3 on the main page opens settings. It is placed after every sub-page check so
        // that the same press is not read as a settings choice.
        if (selected == 3 && confirmButton && !exitConfirm && !statsConfirm) settingsConfirm = true; //Settings


        //Cancel press
        if ((selected == 3 && confirmButton) || cancelButton)
            if (exitConfirm) {
                // Square 3 acts as "no" in exit confirmation, along with cancel. The settings
                // check above needs exitConfirm cleared, so that press does not open settings.
                exitConfirm = false;
                ((AudioSource)GetComponent (typeof(AudioSource))).clip = cancelClip;
                ((AudioSource)GetComponent (typeof(AudioSource))).Play();
            }
        // Cancel backs out one page per press. Each check below needs the deeper flags already
        // cleared, and they run shallow to deep, so one press never clears two levels.
        if (cancelButton && statsConfirm) {
            statsConfirm = false;
            ((AudioSource)GetComponent (typeof(AudioSource))).clip = cancelClip;
            ((AudioSource)GetComponent (typeof(AudioSource))).Play();
        }
        // Settings closes only from its root page, with every sub-page flag clear.
        if (cancelButton && settingsConfirm && !graphicsConfirm && !resConfirm && !audioConfirm && !controlConfirm && !saveConfirm) {
            settingsConfirm = false;
            ((AudioSource)GetComponent (typeof(AudioSource))).clip = cancelClip;
            ((AudioSource)GetComponent (typeof(AudioSource))).Play();
        }
        // Graphics closes only when the resolution page is not open; cancel there first clears
        // resConfirm below.
        if (cancelButton && graphicsConfirm && !resConfirm) {
            graphicsConfirm = false;
            ((AudioSource)GetComponent (typeof(AudioSource))).clip = cancelClip;
            ((AudioSource)GetComponent (typeof(AudioSource))).Play();
        }
        if (cancelButton && resConfirm) {
            resConfirm = false;
            ((AudioSource)GetComponent (typeof(AudioSource))).clip = cancelClip;
            ((AudioSource)GetComponent (typeof(AudioSource))).Play();
        }
        if (cancelButton && audioConfirm) {
            audioConfirm = false;
            ((AudioSource)GetComponent (typeof(AudioSource))).clip = cancelClip;
            ((AudioSource)GetComponent (typeof(AudioSource))).Play();
        }
        if (cancelButton && controlConfirm) {
            controlConfirm = false;
            ((AudioSource)GetComponent (typeof(AudioSource))).clip = cancelClip;
            ((AudioSource)GetComponent (typeof(AudioSource))).Play();
        }
        // With the delete prompt open, cancel clears only the prompt (below), leaving the save
        // page open.
        if (cancelButton && saveConfirm && !deleteSaveConfirm) {
            saveConfirm = false;
            ((AudioSource)GetComponent (typeof(AudioSource))).clip = cancelClip;
            ((AudioSource)GetComponent (typeof(AudioSource))).Play();
        }
        // The prompt closes on cancel or on either answer square. Square 3 is no and square 2 is
        // yes.
        if (cancelButton || (confirmButton && (selected == 3 || selected == 2))) if (deleteSaveConfirm) {
            deleteSaveConfirm = false; ((AudioSource)GetComponent (typeof(AudioSource))).clip = cancelClip; ((AudioSource)GetComponent (typeof(AudioSource))).Play();
            // Yes erases all PlayerPrefs, zeroes the in-memory play time, deaths and jumps, sets a
            // black fade to the menu scene, and then calls Application.Quit.
            if (confirmButton && selected == 2) {
                ((TextMesh)deleteSaveText.GetComponent (typeof(TextMesh))).text = "Save\nDeleted";
                canDeleteSave = false; PlayerPrefs.DeleteAll(); ConstantScript.fadeBlackTime = 314.15927f * 1; ConstantScript.loadDone = false; ConstantScript.targetLevel = "menu"; ConstantScript.playTime = 0; ConstantScript.deaths = 0; ConstantScript.jumps = 0; ConstantScript.saveDeleted = true; ControlScript.wantsToPause = false;
                
                Application.Quit();
            }
        }
        
        //Confirm exit
        if (selected == 2 && confirmButton && exitConfirm)
            if (Application.loadedLevelName == "menu") {
                ((TextMesh)resumeText.GetComponent (typeof(TextMesh))).text = "Bye Bye";
                quitting = true;
                Application.Quit ();
            } else ControlScript.exitLevel = true;
        
        //Text fade determination based on what menu we're in.
        if (exitConfirm) {
            // Display is chosen by priority: exit prompt, then stats, then settings, then the main
            // page. Fades step a little each frame, so texts cross-fade over several frames.
            FadeOutText(exitText); FadeOutText(menuText); FadeOutText(statsText); FadeOutText(settingsText);
            FadeInText(confirmText,1);
            FadeInText(yesText,1);
            FadeInText(noText,1);
            FadeInText(resumeText,1);
            FadeOutText(graphicsText); FadeOutText(audioText); FadeOutText(controlsText); FadeOutText(saveText);
            // The prompt text is replaced while mixing and in the two named cutscene scenes.
            if (ControlScript.mixing || Application.loadedLevelName == "charnelgroundcutscene" || Application.loadedLevelName == "lifetimecutscene") {
                    ((TextMesh)confirmText.GetComponent (typeof(TextMesh))).text = "Why\nNow?";
            }
        } else if (statsConfirm) {
            // The stats page hides every main and settings-root text and shows the counters, the
            // two sprites and the record texts.
            FadeOutText(exitText); FadeOutText(menuText); FadeOutText(statsText); FadeOutText(settingsText);
            FadeOutText(graphicsText); FadeOutText(audioText); FadeOutText(controlsText); FadeOutText(saveText);
            FadeOutText(resumeText);
            
            FadeInText(ingredientText,1);
            FadeInText(foodText,1);
            FadeInText(percentText,1);
            FadeInSprite(ingredientSprite,1);
            FadeInSprite(foodSprite,1);
            FadeInText(timeText,1);
            FadeInText(deathText,1);
            // The record texts are rebuilt every frame while the page is shown. Play time is in
            // seconds; for example, 3725 shows as 01:02:05. Deaths and jumps use the "n0" format
            // with group separators.
            FadeInText(jumpText,1);
            ((TextMesh)ingredientText.GetComponent (typeof(TextMesh))).text = ingredientCount.ToString() + "/68";
            ((TextMesh)foodText.GetComponent (typeof(TextMesh))).text = foodCount.ToString() + "/17";
            ((TextMesh)percentText.GetComponent (typeof(TextMesh))).text = Mathf.FloorToInt(percentCount).ToString() + "%";
            ((TextMesh)timeText.GetComponent (typeof(TextMesh))).text = "Play Time:\n" + Mathf.Floor(ConstantScript.playTime / 60 / 60).ToString("00") + ":" + Mathf.Floor(ConstantScript.playTime / 60 % 60).ToString("00") + ":" + Mathf.Floor(ConstantScript.playTime % 60).ToString("00");
            ((TextMesh)deathText.GetComponent (typeof(TextMesh))).text = "Deaths:\n" + ConstantScript.deaths.ToString("n0");
            ((TextMesh)jumpText.GetComponent (typeof(TextMesh))).text = "Jumps:\n" + ConstantScript.jumps.ToString("n0");
        } else if (settingsConfirm) {
            FadeOutText(exitText); FadeOutText(menuText); FadeOutText(statsText); FadeOutText(settingsText);
            FadeOutText(resumeText);
            // The inner if/else forms the whole body of "if (graphicsConfirm)", so the else-if
            // chain below it applies only when graphics is closed.
            if (graphicsConfirm) if (resConfirm) {
                FadeOutText(resolutionText);
                FadeOutText(vsyncText);
                FadeOutText(particleText);
                FadeOutText(glowText);
                FadeInText(fullscreenText,1);
                // The size text shows the active entry of ConstantScript.resolutions split over
                // lines.
                FadeInText(sizeText,1);
                ((TextMesh)fullscreenText.GetComponent (typeof(TextMesh))).text = "Fullscreen:\n" + (!ConstantScript.fullscreen ? "Off" : "On");
                ((TextMesh)sizeText.GetComponent (typeof(TextMesh))).text = "Size:\n" + ConstantScript.resolutions[ConstantScript.curRes].x.ToString() + " x\n" + ConstantScript.resolutions[ConstantScript.curRes].y.ToString();
            }
            else {
                // On the graphics page, the option texts are refreshed from ConstantScript each
                // frame, so a toggle shows at once.
                FadeInText(resolutionText,1);
                FadeInText(vsyncText,1);
                FadeInText(particleText,1);
                FadeInText(glowText,1);
                FadeOutText(graphicsText); FadeOutText(audioText); FadeOutText(controlsText); FadeOutText(saveText); FadeOutText(fullscreenText); FadeOutText(sizeText);
                ((TextMesh)particleText.GetComponent (typeof(TextMesh))).text = "Particles:\n" + (!ConstantScript.moreParticles ? "Less" : "More");
                ((TextMesh)glowText.GetComponent (typeof(TextMesh))).text = "Visibility\nGlow:\n" + (!ConstantScript.glow ? "Off" : "On");
                ((TextMesh)vsyncText.GetComponent (typeof(TextMesh))).text = "VSync:\n" + (!ConstantScript.vsyncOn ? "Off" : "On");
            }
            else if (audioConfirm) {
                FadeOutText(graphicsText); FadeOutText(audioText); FadeOutText(controlsText); FadeOutText(saveText);
                FadeInText(sfxText,1);
                FadeInText(musicText,1);
                ((TextMesh)sfxText.GetComponent (typeof(TextMesh))).text = "SFX\nVolume:\n" + ConstantScript.sfxVolume;
                ((TextMesh)musicText.GetComponent (typeof(TextMesh))).text = "Music\nVolume:\n" + ConstantScript.musicVolume;
                // On the audio page, music plays only while its volume is above 0 and square 0
                // (music) is selected. Other selections pause it.
                if (ConstantScript.staticMusic.volume > 0) {if (!ConstantScript.staticMusic.isPlaying) ConstantScript.staticMusic.Play();}
                else ConstantScript.staticMusic.Pause();
                if (selected != 0) ConstantScript.staticMusic.Pause();
            }
            else if (controlConfirm) {
                FadeOutText(graphicsText); FadeOutText(audioText); FadeOutText(controlsText); FadeOutText(saveText);
                FadeInText(autoText,1);
                FadeInText(toggleText,1);
                // The toggle text names the mode that is not automatic. For example, with autoWalk
                // on, the texts read "Auto Walk" and "Hold Run" (or "Toggle Run").
                FadeInText(restartText,1);
                ((TextMesh)autoText.GetComponent (typeof(TextMesh))).text = "Auto\n" + (!ConstantScript.autoWalk ? "Run" : "Walk");
                ((TextMesh)toggleText.GetComponent (typeof(TextMesh))).text = (!ConstantScript.toggleWalk ? "Hold" : "Toggle") + "\n" + (!ConstantScript.autoWalk ? "Walk" : "Run");
                ((TextMesh)restartText.GetComponent (typeof(TextMesh))).text = "Auto\nRestart:\n" + (!ConstantScript.autoRestart ? "Off" : "On");
            }
            else if (saveConfirm) {
                FadeOutText(graphicsText); FadeOutText(audioText); FadeOutText(controlsText); FadeOutText(saveText);
                FadeInText(deleteSaveText,1);
                // The delete prompt reuses the same confirm, yes and no texts as the exit prompt.
                if (deleteSaveConfirm) {
                    FadeInText(confirmText,1);
                    FadeInText(yesText,1);
                    FadeInText(noText,1);
                }
                else {
                    FadeOutText(confirmText);
                    FadeOutText(yesText);
                    FadeOutText(noText);
                }
            }
            else {
                // On the settings root page, all sub-page texts fade out and the four category
                // labels fade in.
                FadeOutText(resolutionText);
                FadeOutText(vsyncText);
                FadeOutText(particleText);
                FadeOutText(glowText);
                FadeOutText(sfxText);
                FadeOutText(musicText);
                FadeOutText(autoText);
                FadeOutText(toggleText);
                FadeOutText(restartText);
                FadeOutText(deleteSaveText);
                FadeInText(graphicsText,1);
                FadeInText(audioText,1);
                FadeInText(controlsText,1);
                FadeInText(saveText,1);
            }
        }
        else {
            // The main page shows stats, settings and resume, and fades out both prompts.
            FadeOutText(confirmText); FadeOutText(yesText); FadeOutText(noText);
            
            FadeInText(statsText,1);
            FadeInText(settingsText,1);
            FadeInText(resumeText,1);
            FadeOutText(graphicsText); FadeOutText(audioText); FadeOutText(controlsText); FadeOutText(saveText);
            // In the hub and menu scenes, the menu text takes the exit text's place. It fades to
            // 0.2 alpha when exit is not allowed. FadeInText caps the alpha at that value, so a
            // brighter text drops to 0.2 at once.
            if (Application.loadedLevelName == "hub" || Application.loadedLevelName == "menu") {
                FadeOutText(exitText);
                FadeInText(menuText,!ControlScript.canExit ? 0.2f : 1);
                if (Application.loadedLevelName == "menu") ((TextMesh)menuText.GetComponent (typeof(TextMesh))).text = "Quit\nGame";
            }
            else {
                FadeInText(exitText,!ControlScript.canExit ? 0.2f : 1);
                FadeOutText(menuText);
            }
        }
        // These cleanup passes run after the branch above. They hide any sub-page text whose page
        // is not active, whichever branch ran.
        if (!settingsConfirm || !graphicsConfirm) {
            FadeOutText(resolutionText); FadeOutText(vsyncText); FadeOutText(particleText); FadeOutText(glowText); FadeOutText(fullscreenText); FadeOutText(sizeText);
        }
        if (!settingsConfirm || !audioConfirm) {
            FadeOutText(sfxText); FadeOutText(musicText);
        }
        if (!settingsConfirm || !controlConfirm) {
            FadeOutText(autoText); FadeOutText(toggleText); FadeOutText(restartText);
        }
        if (!settingsConfirm || !saveConfirm) FadeOutText(deleteSaveText);
        if (!statsConfirm) {
            FadeOutText(ingredientText); FadeOutText(foodText); FadeOutText(percentText); FadeOutSprite(ingredientSprite); FadeOutSprite(foodSprite); FadeOutText(timeText); FadeOutText(deathText); FadeOutText(jumpText);
        }
        
        //If we're in the main menu, change the Resume text to Start or Continue, depending on if there's already a save
        if (Application.loadedLevelName == "menu" && !quitting) {
            ((TextMesh)resumeText.GetComponent (typeof(TextMesh))).text = (!ConstantScript.saveExists ? "Start" : (!Input.GetButton("Sprint") ? "Continue" : "Get\nBaked"));
            // The x scale is narrowed only when a save exists, and it is not restored if the save
            // goes away.
            if (ConstantScript.saveExists) {
                var resumeScale = resumeText.transform.localScale;
                resumeScale.x = 0.38f;
                resumeText.transform.localScale = resumeScale;
            }
        }
        
        //Make the selection box small after being chosen
        foreach (GameObject square in selectSquares) if (((SpriteRenderer)square.GetComponent (typeof(SpriteRenderer))).color.a > 0) {
            var fadedAlpha = Mathf.Max (0, ((SpriteRenderer)square.GetComponent (typeof(SpriteRenderer))).color.a - 0.01f*(!ConstantScript.vsyncOn ? 1 : 4));
            var squareColor = ((SpriteRenderer)square.GetComponent (typeof(SpriteRenderer))).color;
            squareColor.a = fadedAlpha;
            ((SpriteRenderer)square.GetComponent (typeof(SpriteRenderer))).color = squareColor;
            var squareScale = square.transform.localScale;
            squareScale.x = 0.5f + ((SpriteRenderer)square.GetComponent (typeof(SpriteRenderer))).color.a*0.5f;
            square.transform.localScale = squareScale;
            // The x scale is read back and copied to y, so the overlay shrinks evenly.
            squareScale = square.transform.localScale;
            squareScale.y = squareScale.x;
            square.transform.localScale = squareScale;
        }
        
        // This comes last so that deleting saves leaves canDeleteSave false until the save page
        // has been left.
        if (!saveConfirm) canDeleteSave = true;
    }
    /// <summary>
    /// Enables the renderer and raises the TextMesh alpha by 0.05, or 0.2 with vsync on, capped at
    /// maxAlpha. For example, alpha 0.9 with cap 1 reaches 0.95 without vsync, or 1 with vsync.
    /// </summary>
    public void FadeInText(MeshRenderer text, float maxAlpha) {
        text.enabled = true;
        var newAlpha = Mathf.Min (maxAlpha, ((TextMesh)text.GetComponent (typeof(TextMesh))).color.a + (!ConstantScript.vsyncOn ? 0.05f : 0.2f));
        var textColor = ((TextMesh)text.GetComponent (typeof(TextMesh))).color;
        textColor.a = newAlpha;
        ((TextMesh)text.GetComponent (typeof(TextMesh))).color = textColor;
    }
    /// <summary>
    /// Lowers the alpha by the same step, with a floor of 0, and disables the renderer once the
    /// alpha reaches exactly 0.
    /// </summary>
    public void FadeOutText(MeshRenderer text) {
        var newAlpha = Mathf.Max (0, ((TextMesh)text.GetComponent (typeof(TextMesh))).color.a - (!ConstantScript.vsyncOn ? 0.05f : 0.2f));
        var textColor = ((TextMesh)text.GetComponent (typeof(TextMesh))).color;
        textColor.a = newAlpha;
        ((TextMesh)text.GetComponent (typeof(TextMesh))).color = textColor;
        if (((TextMesh)text.GetComponent (typeof(TextMesh))).color.a == 0) text.enabled = false;
    }
    
    /// <summary>
    /// Same as FadeInText, but for sprites. It also enables the AnimateSprite component on the same
    /// object, which must be present.
    /// </summary>
    public void FadeInSprite(SpriteRenderer spr, float maxAlpha) {
        spr.enabled = true;
        ((AnimateSprite)spr.GetComponent (typeof(AnimateSprite))).enabled = true;
        var newAlpha = Mathf.Min (maxAlpha, spr.color.a + (!ConstantScript.vsyncOn ? 0.05f : 0.2f));
        var sprColor = spr.color;
        sprColor.a = newAlpha;
        spr.color = sprColor;
    }
    /// <summary>
    /// Disables both the sprite renderer and its AnimateSprite once the alpha reaches 0.
    /// </summary>
    public void FadeOutSprite(SpriteRenderer spr) {
        var newAlpha = Mathf.Max (0, spr.color.a - (!ConstantScript.vsyncOn ? 0.05f : 0.2f));
        var sprColor = spr.color;
        sprColor.a = newAlpha;
        spr.color = sprColor;
        if (spr.color.a == 0) {
            spr.enabled = false;
            ((AnimateSprite)spr.GetComponent (typeof(AnimateSprite))).enabled = false;
        }
    }
}
