/*
 * Boots on a fresh PlayerPrefs file and checks the default settings it writes, the values
 * ConstantScript reads from them and the white fade into the splash scene. It then changes two
 * saved settings and boots again on the same file to see them read back, while untouched ones keep
 * their defaults.
 */
using UnityEngine;
using Xunit;

public class BootTests : Game
{
    [Fact]
    public void BootSeedsSettingsFadesWhiteToSplashAndReadsChangesBackAtTheNextStart()
    {
        Start();
        Assert.Equal(1, PlayerPrefs.GetInt("moreParticles"));
        Assert.Equal(1, PlayerPrefs.GetInt("glow"));
        Assert.Equal(10, PlayerPrefs.GetInt("sfxVolume"));
        Assert.Equal(6, PlayerPrefs.GetInt("musicVolume"));
        Assert.Equal(1, PlayerPrefs.GetInt("autoWalk"));
        Assert.Equal(0, PlayerPrefs.GetInt("toggleWalk"));
        Assert.Equal(0, PlayerPrefs.GetInt("autoRestart"));
        Assert.Equal(0, PlayerPrefs.GetInt("isFriend"));
        // The saved resolution index points at an entry whose width matches the screen.
        Assert.Equal(Screen.width, (int) ConstantScript.resolutions[PlayerPrefs.GetInt("curRes")].x);
        Assert.True(ConstantScript.autoWalk);
        Assert.Equal(6, ConstantScript.musicVolume);
        Assert.True(ConstantScript.fadeWhiteTime > 0);
        // The second word of the status is the loaded scene's name.
        Assert.Equal("splash", Type("1").Split(' ')[1]);

        PlayerPrefs.SetInt("musicVolume", 3);
        PlayerPrefs.SetInt("autoWalk", 0);
        Start();
        Assert.Equal(3, ConstantScript.musicVolume);
        Assert.False(ConstantScript.autoWalk);
        Assert.Equal(10, ConstantScript.sfxVolume);
    }
}
