/*
 * Loads the test level and checks, by simulated input, that the camera trails the player and
 * clamps at CameraScript's xMax. It also checks that typing the letters of "mirror" toggles a
 * horizontal mirror mode and that a wrong letter in between restarts the sequence.
 */
using UnityEngine;
using Xunit;

public class CameraTests : Game
{
    static Transform Player => ControlScript.playerStatic;

    [Fact]
    public void TheCameraFollowsThePlayerAndStopsAtTheLevelsBorder()
    {
        Start("level");
        Type("60");
        var cam = ControlScript.camStatic;
        // A border at x 8 lets the clamp be reached within a few seconds of walking right.
        cam.GetComponent<CameraScript>().xMax = 8;
        var start = cam.position;
        Type("right 30");
        // The camera moves after the player but stays behind it.
        Assert.True(cam.position.x > start.x + 1 && cam.position.x < Player.position.x);
        Type("right 120", "60");
        Assert.True(Player.position.x > 10);
        // Once the player is past x 10 the camera holds at the border, equal to two decimal
        // places, and never changes its depth.
        Assert.Equal(8, cam.position.x, 2);
        Assert.Equal(start.z, cam.position.z);
    }

    [Fact]
    public void TheMirrorCheatReversesHorizontalAndAWrongKeyStartsTheCountOver()
    {
        Start("level");
        Type("60");
        Type("key m", "key i", "key r", "key r", "key o", "key r");
        Assert.True(ConstantScript.mirrorMode);
        var x = Player.position.x;
        Type("right 20");
        Assert.True(Player.position.x < x - 1);

        // The stray "x" restarts the count, so the letters after it don't complete the word and
        // the mode stays on.
        Type("key m", "key i", "key x", "key r", "key r", "key o", "key r");
        Assert.True(ConstantScript.mirrorMode);
        Type("key m", "key i", "key r", "key r", "key o", "key r");
        Assert.False(ConstantScript.mirrorMode);
        x = Player.position.x;
        Type("right 20");
        Assert.True(Player.position.x > x + 1);
    }
}
