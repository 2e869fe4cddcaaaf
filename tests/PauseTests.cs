/*
 * These tests check the pause panel in the level and the panels it shares with the main menu:
 * stats, settings, delete save and tile navigation. Tests that use the menu begin with
 * MenuTests.OpenMenu, and the in-level ones begin with Start("level"). Values are written to
 * PlayerPrefs before the menu opens so that the stats panel reads them. The settings test calls
 * Start a second time to show that its changes were saved and are loaded again.
 */
using UnityEngine;
using Xunit;

public class PauseTests : Game
{
    /// <summary>
    /// The script is looked up on each use, so it always comes from the pause object of the scene
    /// that is currently loaded.
    /// </summary>
    static PauseScript Pause => ControlScript.pauseObj.GetComponent<PauseScript>();

    [Fact]
    public void PauseInTheLevelStopsTimeSlidesUpAndExitsToTheHubThenToTheMenu()
    {
        Start("level");
        Type("120");
        Assert.True(ConstantScript.staticMusic.isPlaying);
        Assert.Contains("paused, tile 0", Type("pause"));
        Assert.Equal(0, Time.timeScale);
        Assert.False(ConstantScript.staticMusic.isPlaying);
        Type("60");
        // Once the panel has slid in, it rests one unit above the static camera's height, compared
        // to one decimal place.
        Assert.Equal(ControlScript.camStatic.position.y + 1, ControlScript.pauseObj.transform.position.y, 1);
        // A held right over several entries still stops at tile 1, because the cursor moves once
        // per press.
        Assert.Contains("tile 1: Resume, Exit, Stats, Settings", Type("right 5"));
        Type("left", "confirm", "60");
        Assert.False(ControlScript.paused);
        Assert.Equal(1, Time.timeScale);
        Assert.True(ConstantScript.staticMusic.isPlaying);
        // Pressing pause again while paused closes the panel.
        Type("pause", "60", "pause", "60");
        Assert.False(ControlScript.paused);

        Type("pause", "60", "right", "confirm", "20");
        Assert.Contains("tile 2: Resume, Are you sure?, Yes, No", Type("left", "down"));
        // Exit in the level fades white into the hub, and the same steps from the hub lead to the
        // menu.
        Assert.Contains("fade white", Type("confirm", "46"));
        Assert.StartsWith("scene hub", Type("30"));
        Type("120", "pause", "60", "right", "confirm", "20", "left", "down", "confirm", "60");
        Assert.StartsWith("scene menu", Type("30"));
    }

    [Fact]
    public void StatsCountTheSaveAndCancelGoesBack()
    {
        Start();
        PlayerPrefs.SetInt("saveExists", 1);
        // These six progress keys give the 5/68 and 1/17 counts shown on the stats panel.
        foreach (var key in new[] { "0,0", "0,1", "0,2", "0,3", "0,4", "5,2" }) PlayerPrefs.SetInt(key, 1);
        // 3725.5 seconds is 1 hour, 2 minutes and 5 seconds, so the stats panel shows 01:02:05.
        PlayerPrefs.SetFloat("playTime", 3725.5f);
        PlayerPrefs.SetInt("deaths", 12);
        PlayerPrefs.SetInt("jumps", 345);
        MenuTests.OpenMenu();
        Assert.Contains("tile 2: 5/68, 1/17, 7%, Play Time: 01:02:05, Deaths: 12, Jumps: 345", Type("down", "confirm", "20"));
        // Cancel returns to the main panel with tile 2 still selected.
        Assert.Contains("tile 2: Continue, Quit Game, Stats, Settings", Type("cancel", "20"));
    }

    [Fact]
    public void SettingsShowTheirChangesSaveThemAndAreReadBackAtTheNextStart()
    {
        MenuTests.OpenMenu();
        Assert.Contains("Graphics, Audio, Controls, Save", Type("down", "right", "confirm", "20"));
        Assert.Contains("Resolution, VSync: Off, Particles: More, Visibility Glow: On", Type("up", "left", "confirm", "20"));
        Assert.Contains("Particles: Less", Type("down", "confirm", "20"));
        Assert.Contains("Visibility Glow: Off", Type("right", "confirm", "20"));
        Assert.Contains("VSync: On", Type("up", "confirm", "20"));
        Assert.Contains("Fullscreen: On, Size: 1920 x 1080", Type("left", "confirm", "20"));
        // Each confirm steps the size through 1280, 1600 and 1920 and applies it to the screen at
        // once.
        Assert.Contains("Size: 1280 x 720", Type("confirm", "1"));
        Assert.Equal(1280, Screen.width);
        Assert.Contains("Size: 1600 x 900", Type("confirm", "1"));
        Assert.Contains("Size: 1920 x 1080", Type("confirm", "1"));
        Assert.Equal(1080, Screen.height);
        Assert.Contains("Fullscreen: Off", Type("right", "confirm", "1"));
        Assert.False(Screen.fullScreen);
        // Screen.fullScreen is reset without touching the saved preference, which the final check
        // still reads as 0.
        Screen.fullScreen = true;
        Assert.Contains("Graphics, Audio, Controls, Save", Type("cancel", "20", "cancel", "20"));
        Assert.Contains("SFX Volume: 10, Music Volume: 5", Type("confirm", "20", "left", "confirm", "1"));
        Assert.Contains("SFX Volume: 9", Type("right", "confirm", "1"));
        // A volume step of 9 becomes a listener volume of 0.9, and music step 5 sets the music
        // source to 0.5, so each step is worth a tenth.
        Assert.Equal(0.9f, AudioListener.volume, 3);
        Assert.Equal(0.5f, ConstantScript.staticMusic.volume, 3);
        Assert.Contains("Auto Walk, Hold Run, Auto Restart: Off", Type("cancel", "20", "down", "left", "confirm", "20"));
        Assert.Contains("Auto Run, Hold Walk", Type("up", "confirm", "1"));
        Assert.Contains("Toggle Walk", Type("right", "confirm", "1"));
        Assert.Contains("Auto Restart: On", Type("down", "left", "confirm", "1"));

        // A fresh Start reads every setting back from PlayerPrefs, and size index 2 is the 1920 x
        // 1080 entry chosen last.
        Start();
        Assert.True(ConstantScript.vsyncOn && ConstantScript.autoRestart && ConstantScript.toggleWalk);
        Assert.False(ConstantScript.moreParticles || ConstantScript.glow || ConstantScript.autoWalk);
        Assert.Equal((2, 9, 5), (ConstantScript.curRes, ConstantScript.sfxVolume, ConstantScript.musicVolume));
        Assert.Equal(0, PlayerPrefs.GetInt("fullscreen"));
    }

    [Fact]
    public void DeleteSaveAsksFirstThenErasesEveryKeyAndQuits()
    {
        Start();
        PlayerPrefs.SetInt("saveExists", 1);
        PlayerPrefs.SetInt("deaths", 12);
        MenuTests.OpenMenu();
        Type("down", "right", "confirm", "20");
        Assert.Contains("tile 3: Delete Save Data and Quit?", Type("confirm", "20"));
        Assert.Contains("tile 0: Are you sure?, Yes, No", Type("up", "left", "confirm", "20"));
        // Right then down lands on No at tile 3, which leaves every key in place.
        Type("right", "down", "confirm", "20");
        Assert.True(PlayerPrefs.HasKey("saveExists") && PlayerPrefs.HasKey("musicVolume"));
        Type("up", "left", "confirm", "20");
        // Yes removes the settings keys as well as the save keys, resets the in-memory counters
        // and then quits.
        Assert.Contains("tile 2: Are you sure?, Yes, No, Save Deleted", Type("down", "confirm"));
        Assert.True(Engine.quit);
        Assert.False(PlayerPrefs.HasKey("saveExists") || PlayerPrefs.HasKey("musicVolume") || PlayerPrefs.HasKey("deaths"));
        Assert.Equal((0f, 0, 0), (ConstantScript.playTime, ConstantScript.deaths, ConstantScript.jumps));
    }

    [Fact]
    public void TilesMoveOncePerPressWithinTheGridVolumeWrapsAndExitIsBarredInTheAir()
    {
        MenuTests.OpenMenu();
        // Tile 0 sits on the top-left edge, so up and left leave it unchanged.
        Assert.Contains("tile 0", Type("up", "left"));
        Assert.Contains("tile 1", Type("right 10"));
        // Tile 1 is on the top-right edge, so further presses right and up do not move it.
        Assert.Contains("tile 1", Type("1", "right", "up"));
        Assert.Contains("tile 3", Type("mouse 1230 378"));
        Assert.Contains("tile 3: Graphics, Audio, Controls, Save", Type("20"));

        // With music volume at 0, pressing left wraps the setting round to 10.
        PlayerPrefs.SetInt("musicVolume", 0);
        MenuTests.OpenMenu();
        Assert.Contains("Music Volume: 10", Type("down", "right", "confirm", "20", "up", "confirm", "20", "left", "confirm", "1"));

        Start("level");
        // Pausing in mid-air dims Exit to an alpha of 0.2, and confirming it leaves the panel on
        // tile 1.
        Type("120", "jump 10", "pause", "60");
        Assert.False(ControlScript.playerStatic.GetComponent<CharacterScript>().grounded);
        Assert.Equal(0.2f, Pause.exitText.GetComponent<TextMesh>().color.a, 3);
        Assert.Contains("tile 1: Resume, Exit, Stats, Settings", Type("right", "confirm", "20"));
    }
}
