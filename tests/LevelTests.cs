/*
 * Plays full scenes loaded by Start, a level and the hub, through typed commands, and checks the
 * status text, static game state and saved PlayerPrefs. Type takes frame counts and key commands
 * such as "right 80" or "jump 10". It returns a status line with the player's position, grounding,
 * collected ingredients and deaths. Player and At read the current player through
 * ControlScript.playerStatic, which changes when the hub swaps characters. Some tests set
 * PlayerPrefs keys before Start so that the scene reads them as it loads.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : Game
{
    /// <summary>
    /// Read afresh on each use, because playerStatic changes on a character swap, as the hub test
    /// shows.
    /// </summary>
    static CharacterScript Player => ControlScript.playerStatic.GetComponent<CharacterScript>();
    static Vector3 At => ControlScript.playerStatic.position;

    [Fact]
    public void PlayerJumpsAndLandsWallSlidesAndWallJumpsAndDiesByFalling()
    {
        Start("level");
        Assert.Contains("player (0.00, 1.15) grounded", Type("60"));
        // While jump is held for 10 frames the player is airborne, and the one jump is counted.
        Assert.DoesNotContain("grounded", Type("jump 10"));
        Assert.Equal(1, ConstantScript.jumps);
        Assert.Contains("grounded", Type("40"));

        // Running right 80 frames to a wall and then jumping starts a wall slide. Five frames
        // later the player faces left, with scale x -1.
        Type("right 80", "jump 5");
        Assert.True(Player.wallSlideSnd.isPlaying);
        Type("5");
        Assert.Equal(-1, Player.transform.localScale.x);
        // The wall jump carries the player to between x 10 and 18 and counts as the third jump.
        Type("jump 5");
        Assert.InRange(At.x, 10, 18);
        Assert.Equal(3, ConstantScript.jumps);

        Assert.Contains("dead", Type("left 160"));
        Assert.Equal(1, ConstantScript.deaths);
    }

    [Fact]
    public void AHazardKillsAndTheLevelReloadsAfterTheDelayOrAtOnceOnRestart()
    {
        Start("level");
        Type("60", "left 17");
        // Sixty idle frames, 17 frames left and a jump reach a hazard.
        Assert.Contains("dead", Type("jump 10"));
        Assert.Equal(1, ConstantScript.deaths);
        Assert.InRange(ControlScript.reloadTime, 2800, 3000);   // stabbed: the angel's delay
        // No fade within 160 frames; the next 20 reach it. That is 180 frames, 3 s, matching a
        // delay of 3000.
        Assert.DoesNotContain("fade", Type("160"));
        Assert.Contains("fade black", Type("20"));
        // After the fade the level reloads with the player back at the start and the death count
        // kept.
        Assert.Contains("player (0.00, 1.15) grounded | ingredients ---- | deaths 1", Type("20", "60"));

        Type("left 17", "jump 10");
        // A restart skips the reload delay, and the fade comes one frame later.
        Assert.Contains("fade black", Type("restart", "1"));
        Type("20", "60");
        Assert.Contains("fade black", Type("restart 35"));
        Assert.Contains("player (0.00, 1.15) grounded | ingredients ---- | deaths 2", Type("20", "60"));

        // With autoRestart saved, the fade comes within 2 frames of the death instead of after the
        // delay.
        PlayerPrefs.SetInt("autoRestart", 1);
        Start("level");
        Type("60", "left 17", "jump 10");
        Assert.Contains("fade black", Type("2"));
    }

    [Fact]
    public void IngredientsFillTheHudAreSavedByTheExitAndShowAtHalfAlphaOnTheNextVisit()
    {
        Start("level");
        var hud = GameObject.Find("hud").transform;
        // The HUD rests at y 24 until an ingredient is taken, then drops to 18.
        Type("60", "200");
        var slot = ControlScript.staticIngredients[0];
        Assert.Equal(24, hud.localPosition.y, 1);
        Assert.Contains("ingredients xx--", Type("right 25"));
        Assert.Equal(18, hud.localPosition.y, 1);
        // Sampling the slot's renderer over 30 frames finds it both on and off, so the new
        // ingredient flashes.
        var flashed = new System.Collections.Generic.HashSet<bool>();
        for (var i = 0; i < 30; i++)
        {
            Type("1");
            flashed.Add(slot.GetComponent<SpriteRenderer>().enabled);
        }
        Assert.Equal(2, flashed.Count);
        Type("200");
        Assert.Equal(24, hud.localPosition.y, 1);
        Assert.True(slot.GetComponent<SpriteRenderer>().enabled && !slot.parent.GetComponent<SpriteRenderer>().enabled);
        // Typing show lowers the HUD again once it has risen back.
        Type("show", "10");
        Assert.Equal(18, hud.localPosition.y, 1);

        Assert.Contains("fade white", Type("right 40", "right jump 20", "right 60"));
        Assert.StartsWith("scene hub", Type("20"));
        // Saved keys have the form "level,slot". For level 1, slots 0 and 1 and the done flag are
        // 1.
        Assert.Equal(new[] { 1, 1, 0, 0, 0, 1 }, new[] { "0", "1", "2", "3", "4", "done" }.Select(k => PlayerPrefs.GetInt("1," + k)));

        Type("60", "right 40", "200");
        Assert.StartsWith("scene level", Type("60"));
        // Ingredients saved on an earlier visit show at half alpha; uncollected ones stay at full
        // alpha.
        Assert.Equal(0.5f, GameObject.Find("ingredient0").GetComponentsInChildren<SpriteRenderer>()[0].color.a);
        Assert.Equal(1, GameObject.Find("ingredient2").GetComponentsInChildren<SpriteRenderer>()[0].color.a);
        Assert.Contains("ingredients xxx-", Type("left 45", "10"));
        var secret = GameObject.Find("Control").GetComponent<ControlScript>().secretExit;
        // The fourth ingredient reveals the secret exit within 1 unit of the player's x.
        Assert.Contains("ingredients xxxx", Type("jump 20"));
        Assert.True(secret.activeSelf);
        Assert.InRange(secret.transform.position.x, At.x - 1, At.x + 1);

        Start("hub");
        Type("1");
        var door = GameObject.Find("door").GetComponent<WaffleIronScript>();
        // The hub door's ingredient icons match the saved slots 0 and 1.
        Assert.Equal(new[] { true, true, false, false, false }, door.hubIngredients.Select(r => r.enabled));
    }

    [Fact]
    public void IronsTakeThePlayerIntoTheLevelAndBackAndTheHubOpensGatesAndSwapsCharacters()
    {
        Start("hub");
        Assert.Contains("player (0.00, 1.15) grounded", Type("60"));
        Assert.Contains("fade white", Type("right 40", "60"));
        Assert.StartsWith("scene level", Type("20"));
        Type("60", "right 80", "right jump 20", "right 60");
        // Reaching the exit marks level 1 complete and returns to the hub with the player at x 8.
        Assert.True(ConstantScript.completedLevels[1]);
        Assert.StartsWith("scene hub", Type("20"));
        Assert.Contains("player (8.00, 1.15) grounded", Type("60"));
        Assert.True(GameObject.Find("gate"));

        // With ingredient 4 of level 16 saved, the gate is gone on the next hub load.
        PlayerPrefs.SetInt("16,4", 1);
        Start("hub");
        ConstantScript.enterLevelPos = new Vector2(8, 154.25f);
        Type("60");
        Assert.False(GameObject.Find("gate"));
        var waffle = ControlScript.playerStatic;
        Assert.True(ControlScript.friend.GetComponent<CharacterScript>().idle);
        // Show hands control to the friend. The swap is saved as isFriend 1, and the waffle goes
        // idle.
        Type("show");
        Assert.Equal(ControlScript.friend, ControlScript.playerStatic);
        Assert.True(waffle.GetComponent<CharacterScript>().idle);
        Assert.Equal(1, PlayerPrefs.GetInt("isFriend"));
        // Moving left for 10 frames moves only the friend; the waffle stays at x 8.
        Type("left 10");
        Assert.Equal(8, waffle.position.x, 2);
        Assert.True(ControlScript.friend.position.x < 16);

        // Reloading the hub keeps the friend as the player, read from the saved flag.
        Start("hub");
        Type("60");
        Assert.Equal(ControlScript.friend, ControlScript.playerStatic);
    }

    [Fact]
    public void EachDeathCauseCountsOnceAndSetsItsReloadDelayWhichIsSkippedOnceAllIngredientsAreCollected()
    {
        // The expected reload delay for each cause from 0 to 6.
        var delays = new[] { 3000, 3000, 1000, 3000, 3000, 500, 2000 };
        for (var cause = 0; cause < 7; cause++)
        {
            Start("level");
            Type("60");
            Player.Die(cause);
            // A second death with a different cause must neither count again nor change the delay.
            Player.Die(cause == 0 ? 1 : 0);
            Assert.Equal(delays[cause], ControlScript.reloadTime);
            Assert.Equal(1, ConstantScript.deaths);
        }

        Start("level");
        Type("60");
        Player.Die(3);
        // Once all ingredients are collected, no fade comes in 240 frames and the delay is 0.
        ControlScript.allIngredients = true;
        Assert.DoesNotContain("fade", Type("240"));
        Assert.Equal(0, ControlScript.reloadTime);
    }

    [Fact]
    public void ADoorStaysLockedAndGreyUntilItsUnlockLevelIsComplete()
    {
        foreach (var done in new[] { false, true })
        {
            // PlayerPrefs persist between the two passes, so only the second pass sees level 1
            // done.
            if (done) PlayerPrefs.SetInt("1,done", 1);
            Start("hub");
            var door = GameObject.Find("door").GetComponent<WaffleIronScript>();
            door.levelIndex = 2;
            door.unlockLevel = 1;
            var status = Type("60", "right 40", "60");
            Assert.Equal(done, status.Contains("fade white"));
            // A locked door's back is tinted half grey.
            Assert.Equal(done ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1), door.lockedBack.color);
        }
    }
}
