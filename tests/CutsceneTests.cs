/*
 * Tests cutscene scripts, the credits scroller and the hub song in small scenes built through
 * EffectTests.Scene, advancing time with Type at one 60 fps frame per count. Actor gives a sound
 * script an audio source and one clip per AudioClip field, so a test can send an animation event
 * by name and read which clip was played. The charnel cutscene test builds the scene twice, once
 * with the default isFriend setting and once with it set to 1, to see which character is shown and
 * where each exit leads.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CutsceneTests : Game
{
    [Fact]
    public void CutsceneEventsPlayTheirClipsTheCharnelCutsceneShowsThePlayedCharacterAndItsExitsFade()
    {
        // Both are assigned inside the build callback, which runs when the scene loads, and are
        // null until then.
        ControlScript control = null;
        Component[] actors = null;
        Scene(c =>
        {
            control = c;
            actors = new[] { Actor<EndCutscene>(), Actor<WaffleCharnelCutscene>(), Actor<MutantAnimScript>() };
            var end = (EndCutscene) actors[0];
            end.particles = end.gameObject.AddComponent<ParticleSystem>();
            end.endMusic = Scenes.Make("EndMusic", Vector3.zero).AddComponent<AudioSource>();
            end.endMusic.clip = Scenes.Clip("end", 60);
        });
        Type("20");
        // With isFriend left at its default of 0, only the waffle character is shown.
        Assert.True(control.charnelWaffle.activeSelf);
        Assert.False(control.charnelFriend.activeSelf);

        // The animations' events, sent as the engine's animator sends them.
        foreach (var (i, e, clip) in new[] { (0, "PlayJumpSnd", "jumpClip"), (0, "PlayLandSnd", "landClip"), (0, "PlayRipSnd", "ripClip"), (0, "PlayIngredient", "ingredientClip"),
            (1, "PlayStepSnd", "stepClip"), (1, "PlaySprintSnd", "stepSprintClip"), (2, "PlayOpenSnd", "openClip"), (2, "PlayJumpSnd", "jumpClip"), (2, "PlayLandSnd", "landClip") })
        {
            // Sends the event by name with no argument, and the played clip must be the one named
            // after the field for that event.
            Engine.Send(actors[i].gameObject, e);
            Assert.Equal(clip, actors[i].GetComponent<AudioSource>().clip.name);
            Assert.True(actors[i].GetComponent<AudioSource>().isPlaying);
        }
        Assert.True(((EndCutscene) actors[0]).particles.isPlaying);
        Engine.Send(actors[0].gameObject, "PlayEndSong");
        Assert.True(((EndCutscene) actors[0]).endMusic.isPlaying);

        Engine.Send(GameObject.Find("Camera"), "CharnelCutsceneExit");
        Type("5");
        // Compared as strings, so float differences smaller than the printed precision are
        // ignored.
        Assert.Equal(new Color(1, 1, 1, 0.74f).ToString(), ConstantScript.fade.color.ToString());
        Assert.Equal("scene hub", Type("6").Split(" |")[0]);

        PlayerPrefs.SetInt("isFriend", 1);
        // Rebuilding the scene after isFriend is set to 1 swaps which character is shown.
        Scene(c => control = c);
        Type("1");
        Assert.False(control.charnelWaffle.activeSelf);
        Assert.True(control.charnelFriend.activeSelf);
        Type("12");
        Engine.Send(GameObject.Find("Camera"), "EndCutsceneExit");
        Assert.Equal("scene credits", Type("12").Split(" |")[0]);
    }

    /// <summary>
    /// Wraps EffectTests.Scene with the charnel cutscene's name and adds the two characters before
    /// the caller's own build step runs.
    /// </summary>
    static void Scene(System.Action<ControlScript> build) => EffectTests.Scene("charnelgroundcutscene", c =>
    {
        c.charnelWaffle = Scenes.Make("Waffle", Vector3.zero);
        c.charnelFriend = Scenes.Make("Friend", Vector3.zero);
        build(c);
    });

    // A cutscene's sound script with its source and a clip in each clip field, named after the field.
    static Component Actor<T>() where T : Component
    {
        var go = Scenes.Make(typeof(T).Name, Vector3.zero);
        go.AddComponent<AudioSource>();
        var script = go.AddComponent<T>();
        // Only public fields are found this way, and each AudioClip field gets a clip named after
        // the field.
        foreach (var f in typeof(T).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(script, Scenes.Clip(f.Name));
        return script;
    }

    [Fact]
    public void CreditsShowTheirTextScrollWithWheelAndVerticalAndLeaveForTheHub()
    {
        Start("credits");
        // The credits' starting height, read from the status of their first frame.
        var y = Height(Type("1"));
        var credits = (CreditsScript) Object.FindObjectsOfType(typeof(CreditsScript))[0];
        Assert.Equal(credits.txt.text, credits.txtMesh.text);
        // Left alone, the credits rise by 4 over 60 frames.
        Assert.Equal(y + 4, Height(Type("60")), 1);              // drifts up on its own
        // Sixty more frames with up held leave them 24 above the start, which is 20 more with the
        // drift included.
        Assert.Equal(y + 24, Height(Type("up 60")), 1);
        Type("down 200");
        Assert.Equal(-30, Height(Type("wheel 1 10")));           // not below -30
        Assert.Equal(272, Height(Type("wheel -1 30")), 0);       // the wheel up scrolls 10 a frame, with the drift
        // Thirty frames of confirm are not yet enough to start the fade.
        Type("confirm 30");
        Assert.Equal(0, ConstantScript.fadeWhiteTime);
        Assert.Contains("fade white", Type("confirm 2"));        // held for half a second
        Assert.Equal("scene hub", Type("12").Split(" |")[0]);

        Start("credits");
        // Fifty-six frames of wheel up from the start stay short of the end, and the one frame
        // after them passes it.
        Assert.DoesNotContain("fade", Type("wheel -1 56"));
        Assert.Contains("fade white", Type("wheel -1 1"));       // past the end
        Assert.Equal("scene hub", Type("12").Split(" |")[0]);
    }

    /// <summary>
    /// Takes the number after "credits at " in a status line.
    /// </summary>
    static float Height(string status) => float.Parse(status.Split("credits at ")[1]);

    [Fact]
    public void HubIngredientSongPlaysItsFiveCuesInOrder()
    {
        HubIngredientSong song = null;
        EffectTests.Scene("fx", c =>
        {
            song = Scenes.Make("Song", Vector3.zero).AddComponent<HubIngredientSong>();
            song.gameObject.AddComponent<AudioSource>();
            // Five cues with clips of equal length.
            song.songSnds = Enumerable.Range(0, 5).Select(i => Scenes.Clip("cue" + i, 3)).ToArray();
        });
        var snd = song.GetComponent<AudioSource>();
        var heard = "";
        AudioClip last = null;
        for (var f = 0; f < 400; f++)
        {
            Type("1");
            // Notes each change of the playing clip with its time in seconds, rounded to one
            // decimal.
            if (snd.clip != last) heard += $" {(last = snd.clip).name}@{f / 60f:0.0}";
        }
        // Cue1 and cue2 both show at 1.2 s, so cue1 gives way to cue2 within that same tenth of a
        // second.
        Assert.Equal(" cue0@0.0 cue1@1.2 cue2@1.2 cue3@3.6 cue4@4.8", heard);
    }
}
