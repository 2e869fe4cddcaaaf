/*
 * Keeps one object alive across scene loads and exposes game settings, stats and transition state
 * as statics for other scripts. Awake copies the inspector arrays, writes PlayerPrefs defaults for
 * missing keys and loads settings into the statics. Update runs the black and white fade timers
 * and draws them on the fade sprite. It also scales effect and music volume by the fades and picks
 * the music clip from the scene and ControlScript.musicStatic. Callers start a transition by
 * setting a fade timer. With loadDone false the timer holds at 50π and raises readyReload, and the
 * white fade also sets save. OnLevelWasLoaded writes the play stats back to PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ConstantScript : MonoBehaviour
{
    /// <summary>
    /// Default entry position; Update resets it to this value whenever the menu scene is active.
    /// </summary>
    [NonSerialized]
    public static Vector2 enterLevelPos = new Vector2(0, 1.25f);
    /// <summary>
    /// While true, fade timers run down to 0; while false they stop at 50π and raise readyReload.
    /// </summary>
    [NonSerialized]
    public static bool    loadDone    = true;

    public AudioSource music;
    [NonSerialized]
    public static AudioSource staticMusic;
    [NonSerialized]
    public static SpriteRenderer fade;
    [NonSerialized]
    public static float fadeBlackTime;
    [NonSerialized]
    public static float fadeWhiteTime;
    [NonSerialized]
    public static bool readyReload;
    [NonSerialized]
    public static string targetLevel;
    /// <summary>
    /// Awake keeps these objects alive across scene loads; Main hands out this same array as
    /// levelIngredients.
    /// </summary>
    public LevelIngredients[] levelIngredientsTemp;
    [NonSerialized]
    public static LevelIngredients[] levelIngredients;
    [NonSerialized]
    public static bool[] finalIngredients;
    public bool[] completedLevelsTemp;
    [NonSerialized]
    public static bool[] completedLevels;
    [NonSerialized]
    public static bool save;
    [NonSerialized]
    public static bool loaded;
    [NonSerialized]
    public static bool moreParticles;
    [NonSerialized]
    public static bool glow;
    [NonSerialized]
    public static bool fullscreen;
    [NonSerialized]
    public static bool vsyncOn;
    public Vector2[] resolutionsTemp;
    [NonSerialized]
    public static Vector2[] resolutions;
    [NonSerialized]
    public static int curRes;
    [NonSerialized]
    public static int sfxVolume;
    [NonSerialized]
    public static int musicVolume;
    [NonSerialized]
    public static bool autoWalk;
    [NonSerialized]
    public static bool toggleWalk;
    [NonSerialized]
    public static bool autoRestart;
    [NonSerialized]
    public static float playTime;
    [NonSerialized]
    public static int deaths;
    [NonSerialized]
    public static int jumps;
    [NonSerialized]
    public static bool saveExists;
    [NonSerialized]
    public static bool saveDeleted;
    [NonSerialized]
    public static bool started;
    [NonSerialized]
    public static bool gameEntered;
    [NonSerialized]
    public static bool mirrorMode;
    public AudioClip introClip;
    [NonSerialized]
    public static bool isFriend;

    public virtual void Awake()
    {
        // Keeps this object, and with it the music source, across scene loads.
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
        GL.SetRevertBackfacing(false);
        // resolutions is a separate array filled from the inspector values, so later writes to it
        // leave resolutionsTemp unchanged.
        resolutions = new Vector2[Extensions.get_length((Array) resolutionsTemp)];
        int resIndex;
        for (resIndex = 0; resIndex < Extensions.get_length((Array) resolutionsTemp); resIndex++)
        {
            resolutions[resIndex] = resolutionsTemp[resIndex];
        }
        int levelIndex;
        var levels = levelIngredientsTemp;
        var levelCount = levels.Length;
        for (levelIndex = 0; levelIndex < levelCount; levelIndex++)
        {
            UnityEngine.Object.DontDestroyOnLoad(levels[levelIndex].gameObject);
        }
        // Starting in the load scene begins a white fade at 50π, which is full opacity, and moves
        // on to splash.
        if (Application.loadedLevelName == "load")
        {
            fadeWhiteTime = (float) 50 * 3.1415927f;
            loadDone = true;
            Application.LoadLevel("splash");
        }
        // Defaults are written only for missing keys, so stored settings are not overwritten here.
        if (!PlayerPrefs.HasKey("moreParticles"))
            PlayerPrefs.SetInt("moreParticles", 1);
        if (!PlayerPrefs.HasKey("glow"))
            PlayerPrefs.SetInt("glow", 1);
        if (!PlayerPrefs.HasKey("sfxVolume"))
            PlayerPrefs.SetInt("sfxVolume", 10);
        if (!PlayerPrefs.HasKey("musicVolume"))
            PlayerPrefs.SetInt("musicVolume", 6);
        if (!PlayerPrefs.HasKey("autoWalk"))
            PlayerPrefs.SetInt("autoWalk", 1);
        if (!PlayerPrefs.HasKey("toggleWalk"))
            PlayerPrefs.SetInt("toggleWalk", 0);
        if (!PlayerPrefs.HasKey("autoRestart"))
            PlayerPrefs.SetInt("autoRestart", 0);
        if (!PlayerPrefs.HasKey("playTime"))
            PlayerPrefs.SetFloat("playTime", 0);
        if (!PlayerPrefs.HasKey("deaths"))
            PlayerPrefs.SetInt("deaths", 0);
        if (!PlayerPrefs.HasKey("jumps"))
            PlayerPrefs.SetInt("jumps", 0);
        if (PlayerPrefs.HasKey("saveExists"))
            saveExists = true;
        if (!PlayerPrefs.HasKey("isFriend"))
            PlayerPrefs.SetInt("isFriend", 0);
        // When no resolution is stored, or the stored one no longer matches the screen, search for
        // the screen size. The last match wins, and index 0 is used when none matches.
        if (!PlayerPrefs.HasKey("curRes"))
        {
            var found = 0;
            for (var i = 0; i < Extensions.get_length((Array) resolutions); i++)
                if (resolutions[i].x == Screen.width && resolutions[i].y == Screen.height)
                    found = i;
            PlayerPrefs.SetInt("curRes", found);
        }
        else if (Screen.width != resolutions[PlayerPrefs.GetInt("curRes")].x || Screen.height != resolutions[PlayerPrefs.GetInt("curRes")].y)
        {
            var found = 0;
            for (var i = 0; i < Extensions.get_length((Array) resolutions); i++)
                if (resolutions[i].x == Screen.width && resolutions[i].y == Screen.height)
                    found = i;
            PlayerPrefs.SetInt("curRes", found);
        }
        if (!PlayerPrefs.HasKey("fullscreen"))
            PlayerPrefs.SetInt("fullscreen", !Screen.fullScreen ? 0 : 1);
        moreParticles = PlayerPrefs.GetInt("moreParticles") == 1;
        glow = PlayerPrefs.GetInt("glow") == 1;
        // Taken from the actual screen state, not the stored preference.
        fullscreen = Screen.fullScreen;
        // No default is written for vsyncOn; GetInt returns 0 for a missing key, so vsync starts
        // off.
        vsyncOn = PlayerPrefs.GetInt("vsyncOn") == 1;
        curRes = PlayerPrefs.GetInt("curRes");
        sfxVolume = PlayerPrefs.GetInt("sfxVolume");
        musicVolume = PlayerPrefs.GetInt("musicVolume");
        QualitySettings.vSyncCount = !vsyncOn ? 0 : 1;
        autoWalk = PlayerPrefs.GetInt("autoWalk") == 1;
        toggleWalk = PlayerPrefs.GetInt("toggleWalk") == 1;
        autoRestart = PlayerPrefs.GetInt("autoRestart") == 1;
        playTime = PlayerPrefs.GetFloat("playTime");
        deaths = PlayerPrefs.GetInt("deaths");
        jumps = PlayerPrefs.GetInt("jumps");
        isFriend = PlayerPrefs.GetInt("isFriend") == 1;
        // Music ignores AudioListener.volume, which Update uses for effects, so the two volumes
        // stay independent. A music volume of 6 gives 0.6.
        music.ignoreListenerVolume = true;
        music.volume = musicVolume * 0.1f;
    }

    public virtual void Update()
    {
        // Timers drop by ControlScript.delta, but in the splash scene by Time.deltaTime * 1000,
        // which is milliseconds. A timer below the 50π floor when loadDone is false is raised to
        // 50π.
        if (fadeBlackTime > 0)
            if (loadDone)
                fadeBlackTime = Mathf.Max((float) 0, fadeBlackTime - (Application.loadedLevelName != "splash" ? ControlScript.delta : Time.deltaTime * 1000));
            else
            {
                fadeBlackTime = Mathf.Max((float) 50 * 3.1415927f, fadeBlackTime - (Application.loadedLevelName != "splash" ? ControlScript.delta : Time.deltaTime * 1000));
                if (fadeBlackTime <= (float) 50 * 3.1415927f)
                    readyReload = true;
            }
        if (fadeWhiteTime > 0)
            if (loadDone)
                fadeWhiteTime = Mathf.Max((float) 0, fadeWhiteTime - (Application.loadedLevelName != "splash" ? ControlScript.delta : Time.deltaTime * 1000));
            else
            {
                fadeWhiteTime = Mathf.Max((float) 50 * 3.1415927f, fadeWhiteTime - (Application.loadedLevelName != "splash" ? ControlScript.delta : Time.deltaTime * 1000));
                if (fadeWhiteTime <= (float) 50 * 3.1415927f)
                {
                    readyReload = true;
                    save = true;
                }
            }
        if (fade)
            if (fadeBlackTime > 0)
            {
                fade.enabled = true;
                // Alpha is |sin(t * 0.01)|, so a fade started at 100π goes from clear to opaque at
                // 50π and clears again at 0. The black fade wins when both are running.
                fade.color = new Color(0, 0, 0, Mathf.Abs(Mathf.Sin(fadeBlackTime * 0.01f)));
            }
            else if (fadeWhiteTime > 0)
            {
                fade.enabled = true;
                fade.color = new Color(1, 1, 1, Mathf.Abs(Mathf.Sin(fadeWhiteTime * 0.01f)));
            }
            else
                fade.enabled = false;
        // Play time counts only in gameplay scenes, and deltaTime is already scaled by timeScale, so
        // pausing stops it.
        if (Application.loadedLevelName != "menu" && Application.loadedLevelName != "splash" && Application.loadedLevelName != "load")
            playTime += Time.deltaTime;
        // Effect volume dips with the larger timer. At 50π the factor is 1 - 50π / 100π = 0.5,
        // times sfxVolume * 0.1, so a setting of 10 gives 0.5.
        if (Application.loadedLevelName != "splash")
            AudioListener.volume = Mathf.Clamp01(1 - Mathf.Max(fadeWhiteTime, fadeBlackTime) / (50 * 3.1415927f * 2)) * sfxVolume * 0.1f;
        if (Application.loadedLevelName != "splash" && Application.loadedLevelName != "load")
            if (Application.loadedLevelName == "intro")
            {
                // The intro clip is assigned only once and plays without looping, so it is not
                // restarted when it ends.
                if (music.clip != introClip && musicVolume > 0)
                {
                    music.clip = introClip;
                    music.Play();
                    music.loop = false;
                }
            }
            else if (ControlScript.musicStatic)
            {
                // Restart when the clip changes or playback has stopped. While pausing or paused
                // the clip is assigned but not played, so this check repeats every frame.
                if (music.clip != ControlScript.musicStatic || !music.isPlaying)
                {
                    music.clip = ControlScript.musicStatic;
                    if (!ControlScript.wantsToPause && !ControlScript.paused && musicVolume > 0)
                    {
                        music.Play();
                        music.loop = true;
                    }
                }
            }
            else
            {
                music.clip = null;
                music.Stop();
            }
        // Only the white fade lowers music, to half its level at 50π.
        music.volume = Mathf.Clamp01(1 - fadeWhiteTime / (50 * 3.1415927f * 2)) * musicVolume * 0.1f;
        if (Application.loadedLevelName == "menu")
            enterLevelPos = new Vector2(0, 1.25f);
    }

    public virtual void OnLevelWasLoaded(Int32 level)
    {
        // Loading the scene with index 3 sets gameEntered, and on the first such load it also
        // records that a save exists.
        if (level == 3)
        {
            if (!PlayerPrefs.HasKey("saveExists"))
            {
                PlayerPrefs.SetInt("saveExists", 1);
                saveExists = true;
            }
            gameEntered = true;
        }
        // Stats are written on every scene load unless saveDeleted is set, so a deleted save is
        // not refilled with in-memory totals.
        if (!saveDeleted)
        {
            PlayerPrefs.SetFloat("playTime", playTime);
            PlayerPrefs.SetInt("deaths", deaths);
            PlayerPrefs.SetInt("jumps", jumps);
        }
    }

    public virtual void Main()
    {
        // levelIngredients is the same array as levelIngredientsTemp, not a copy. finalIngredients
        // and completedLevels are sized from the inspector arrays and start all false;
        // completedLevelsTemp's values are not copied.
        staticMusic = music;
        levelIngredients = levelIngredientsTemp;
        finalIngredients = new Boolean[Extensions.get_length((Array) levelIngredientsTemp)];
        completedLevels = new Boolean[Extensions.get_length((Array) completedLevelsTemp)];
    }
}
