/*
 * These tests check that sprint input and the Auto Run control setting swap walking and running
 * speed. Walked measures the horizontal distance covered during one input line, then adds a
 * further "30" entry before the next measurement. The test records walk and run distances,
 * switches the controls through the pause menu, and compares the new distances against them.
 */
using UnityEngine;
using Xunit;

public class SprintTests : Game
{
    static float Walked(string line)
    {
        var x = ControlScript.playerStatic.position.x;
        Type(line);
        var dx = Mathf.Abs(ControlScript.playerStatic.position.x - x);
        Type("30");
        return dx;
    }

    [Fact]
    public void AutoWalkRunsOnlyWithSprintAndAutoRunRunsWithoutIt()
    {
        Start("level");
        Type("60");
        var walk = Walked("right 30");
        var run = Walked("left sprint 30");
        // Running must cover at least 1.3 times the walking distance.
        Assert.True(run > walk * 1.3f, $"walk {walk}, run {run}");

        Type("pause", "20", "down", "right", "confirm", "20", "down", "left", "confirm", "20");
        Assert.Contains("Auto Run, Hold Walk", Type("up", "confirm", "1"));
        Type("pause", "60");
        Assert.False(ControlScript.paused);
        Assert.True(Walked("right 30") > walk * 1.3f);
        Assert.True(Walked("left sprint 30") < run / 1.3f);
    }
}
