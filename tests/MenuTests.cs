/*
 * These tests drive the game through its splash, main menu and intro by passing input entries to
 * Type, then check the status text it returns or inspect scene objects directly. Every menu check
 * begins with OpenMenu, which PauseTests also reuses. The main-menu test reopens the menu four
 * times and depends on the save carrying over across Start: once Start has been chosen, tile 0
 * reads Continue.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Game
{
    /// <summary>Starts the program, skips the splash and opens the menu's panel.</summary>
    internal static string OpenMenu()
    {
        Start();
        // The leading entry comes before the confirm because a confirm given too early is ignored,
        // as the splash test shows.
        Type("40", "confirm", "60");
        return Type("confirm", "60");
    }

    [Fact]
    public void SplashIgnoresAKeyInTheFirstHalfSecondThenFadesWhiteIntoTheMenu()
    {
        Start();
        Assert.StartsWith("scene splash", Type("1"));
        // This confirm falls inside the ignored window, so the status still shows only the splash
        // with no fade.
        Type("10", "confirm");
        Assert.Equal("scene splash | deaths 0 jumps 0", Type("20"));
        Assert.Contains("fade white", Type("confirm"));
        Assert.StartsWith("scene menu", Type("12"));
    }

    [Fact]
    public void MainMenuStartsContinuesBakesAndQuits()
    {
        Assert.Contains("paused, tile 0: Start, Quit Game, Stats, Settings", OpenMenu());
        Assert.Contains("fade black", Type("confirm"));
        Assert.StartsWith("scene intro", Type("12"));

        Assert.Contains("tile 0: Continue", OpenMenu());
        Assert.Contains("fade white", Type("confirm"));
        Assert.StartsWith("scene hub", Type("12"));

        // Holding sprint relabels tile 0 from Continue to Get Baked, and choosing it fades black
        // into the intro, just as Start does.
        Assert.Contains("tile 0: Get Baked", OpenMenu() + Type("sprint"));
        Assert.Contains("fade black", Type("sprint confirm"));
        Assert.StartsWith("scene intro", Type("12"));

        OpenMenu();
        Assert.Contains("tile 1: Continue, Are you sure?, Yes, No", Type("right", "confirm", "20"));
        // Left then down moves from tile 1 to tile 2, where Yes sits.
        Assert.Contains("tile 2: Bye Bye", Type("left", "down", "confirm"));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void IntroPlaysItsEventsInOrderThenFadesFromBlackIntoTheHub()
    {
        OpenMenu();
        Type("confirm", "12");
        // The Intro component is fetched after the scene loads so that each timed event can be
        // checked against its fields.
        var intro = GameObject.Find("Intro").GetComponent<Intro>();
        // The light's rotation is captured here so the next step can show that it sways.
        var sway = intro.hangLight.transform.eulerAngles;
        Type("30");
        Assert.True(intro.waffleIron.enabled);
        Assert.False(intro.pourSnd.isPlaying);
        Assert.NotEqual(sway, intro.hangLight.transform.eulerAngles);
        Type("60");
        Assert.True(intro.pourSnd.isPlaying);
        Assert.False(intro.waffleCloseSnd.isPlaying);
        Type("90");
        // The pour sound has reached full volume by the time the close sound starts.
        Assert.True(intro.waffleCloseSnd.isPlaying && intro.pourSnd.volume == 1);
        Assert.False(intro.waffleFlySnd.isPlaying);
        Type("60");
        Assert.True(intro.waffleFlySnd.isPlaying);
        Assert.True(intro.hangLight.intensity > 3);
        Type("120");
        Assert.InRange(intro.hangLight.intensity, 0.1f, 3);
        Assert.StartsWith("scene intro", Type("200"));
        // The light is fully off before the scene switches to the hub.
        Assert.Equal(0, intro.hangLight.intensity);
        Assert.StartsWith("scene hub | fade black", Type("15"));
    }
}
