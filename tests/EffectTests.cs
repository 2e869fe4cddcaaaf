/*
 * Checks the visual effect scripts (sprite animation, tints, glows, sparkles, scrolling, drifting
 * backgrounds, torches and fades) each in a small scene made by Scene. Scene boots the program,
 * registers a builder under the given name that makes a camera with a fade sprite, a ControlScript
 * and its HUD pieces and then runs the caller's build step, and then loads it. The ControlScript
 * it returns is only assigned when the builder runs during Load. Each test then steps 60 fps
 * frames with Type and reads the effects' transforms, renderers and audio. Random results repeat
 * from run to run because Game seeds Random with 1.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests : Game
{
    // A small scene: a camera with its fade sprite, a ControlScript (the scripts' delta) and what build adds.
    internal static ControlScript Scene(string name, Action<ControlScript> build)
    {
        // Booting comes first, so the fade the boot starts is still running when the scene loads,
        // as the fade test relies on.
        Start();
        ControlScript control = null;
        Engine.builders[name] = () =>
        {
            var cam = Scenes.Make("Camera", new Vector3(0, 0, -10));
            cam.AddComponent<CameraScript>().fade = Scenes.Make("Fade", Vector3.zero, cam.transform).AddComponent<SpriteRenderer>();
            control = Scenes.Make("Control", Vector3.zero).AddComponent<ControlScript>();
            control.cam = cam.transform;
            control.hud = Scenes.Make("Hud", Vector3.zero).transform;
            // An empty array gives the control script no HUD ingredients to update.
            control.hudIngredients = new Transform[0];
            control.pauseSet = Engine.Prefab(new GameObject("Pause"));
            build(control);
        };
        Engine.Load(name);
        // Assigned by the builder during Load, so it is the new scene's control script.
        return control;
    }

    /// <summary>
    /// Each effect script is added to a sprite object made at the given position.
    /// </summary>
    static T Add<T>(string name, Vector3 position) where T : Component =>
        Scenes.SpriteChild(name, null, position).gameObject.AddComponent<T>();

    [Fact]
    public void AnimateSpriteLoopsClampsRunsBackwardsAndStartsOnARandomFrame()
    {
        AnimateSprite[] a = null;
        Scene("fx", c => a = Enumerable.Range(0, 11).Select(i =>
        {
            var s = Add<AnimateSprite>("Anim", Vector3.zero);
            s.sprites = Scenes.Sprites(5);
            s.spriteSpeed = i == 2 ? -100 : i < 2 ? 100 : 0;   // loop, clamp, back, then 8 still ones that start at random
            s.loopSprite = i != 1;
            s.randomSprite = i > 2;
            return s;
        }).ToArray());
        var shown = "";
        for (var f = 0; f < 6; f++)
        {
            Type("1");
            // Each frame appends the sprite indices of the first three animators as three digits.
            shown += " " + string.Concat(a.Take(3).Select(s => Array.IndexOf(s.sprites, ((SpriteRenderer) s.renderer).sprite)));
        }
        // At speed 100 each frame advances one sprite: the looping one goes 1,2,3,4,0,1, the
        // clamped one 1,2,3,4,4,4 and the backward one 4,3,2,1,0,4, which read column by column
        // give these six groups.
        Assert.Equal(" 114 223 332 441 040 144", shown);
        // The eight still animators don't all show the same sprite, so their starting frames were
        // drawn at random.
        Assert.True(a.Skip(3).Select(s => Array.IndexOf(s.sprites, ((SpriteRenderer) s.renderer).sprite)).Distinct().Count() > 1);
    }

    [Fact]
    public void HueSpriteTintsItsOverlayLavaGlowFadesInAndOutAndSparklesShowAndHide()
    {
        HueSprite hue = null;
        LavaGlow lava = null;
        SparkleScript sparkle = null;
        Scene("fx", c =>
        {
            hue = Add<HueSprite>("Hue", Vector3.zero);
            hue.grad = new Gradient { colors = new[] { Color.red, new Color(0, 0, 1) } };
            c.lavaFlow = Scenes.Make("Lava", Vector3.zero).transform;
            c.lavaFlow.gameObject.AddComponent<AudioSource>();
            lava = Add<LavaGlow>("Rock", new Vector3(0, -5, 0));
            sparkle = Add<SparkleScript>("Gem", Vector3.zero);
            sparkle.limit = 0.5f;
        });

        Type("200");
        var glow = lava.transform.GetChild(0).GetComponent<SpriteRenderer>();
        Assert.Equal(new Color(1, 0.8f, 0, 1), glow.color);   // lava risen above the rock from 0.4 s to 3.6 s
        Type("100");
        Assert.InRange(glow.color.a, 0.8f, 0.9f);             // below it since, fading ten times slower
        var over = hue.transform.GetChild(0).GetComponent<SpriteRenderer>();
        Assert.Equal("RGBA(0.50, 0.00, 0.50, 0.21)", over.color.ToString());   // the gradient halfway and the sine's alpha, 5 s in

        var spark = sparkle.transform.GetChild(0).gameObject;
        float top = 0;
        // Waits up to 200 frames for the sparkle to appear.
        for (var f = 0; f < 200 && !spark.activeSelf; f++) Type("1");
        Assert.True(spark.activeSelf);
        // It appears within plus or minus the 0.5 limit of the gem's centre.
        Assert.InRange(spark.transform.localPosition.x, -0.5f, 0.5f);
        // Tracks the largest height the sparkle reaches while it is shown, for at most 40 frames.
        for (var f = 0; f < 40 && spark.activeSelf; f++) { top = Math.Max(top, spark.transform.localScale.y); Type("1"); }
        Assert.InRange(top, 0.95f, 1);
        Assert.False(spark.activeSelf);
    }

    [Fact]
    public void ScrollSpritesWrapAndMoveBackgroundDriftsTurnsAndIsDestroyedAtTheEndOfItsTime()
    {
        ScrollSprites scroll = null;
        MoveBackground bg = null;
        Scene("fx", c =>
        {
            scroll = Scenes.Make("Scroll", Vector3.zero).AddComponent<ScrollSprites>();
            scroll.scrolls = new[] { Scenes.Make("Strip", Vector3.zero, scroll.transform).transform };
            scroll.speed = new Vector2(0.1f, 0);
            scroll.limit = new Vector2(10, 0);
            bg = Scenes.Make("Cloud", Vector3.zero).AddComponent<MoveBackground>();
            bg.speed = 0.01f;
            bg.rot = 0.01f;
            bg.endTime = 500;
        });
        // One frame lets the scripts start before the starting tilt is read.
        Type("1");
        var tilt = bg.transform.eulerAngles.z;
        var xs = Enumerable.Range(0, 12).Select(i => { Type("1"); return scroll.scrolls[0].localPosition.x; }).ToList();
        // Every sampled strip position stays between 0 and the limit of 10.
        Assert.All(xs, x => Assert.InRange(x, 0, 10));
        Assert.Contains(xs.Skip(1), x => x < xs[0]);   // wrapped back
        Assert.True(bg.transform.position.y > 1.6f);
        // Twelve frames turn the background by 2 degrees, equal to one decimal place.
        Assert.Equal(tilt + 2, bg.transform.eulerAngles.z, 1);
        Type("17");
        Assert.True(bg);
        Type("1");
        // A destroyed object converts to false, so this shows the background is gone by frame 31.
        Assert.False(bg);
    }

    [Fact]
    public void TorchFlickersLitThenChargesAndRelights()
    {
        TorchScript torch = null;
        Scene("fx", c =>
        {
            torch = Add<TorchScript>("Torch", Vector3.zero);
            torch.sprites = Scenes.Sprites(7);
            torch.flameCol = Scenes.Make("FlameCol", Vector3.zero, torch.transform);
            torch.flame = Scenes.Make("Flame", Vector3.zero, torch.transform).transform;
            AudioSource Snd() { var a = torch.gameObject.AddComponent<AudioSource>(); a.clip = Scenes.Clip("snd"); return a; }
            torch.chargeSnd = Snd(); torch.flameSnd = Snd(); torch.burnStart = Snd();
        });
        // Thirty frames in, the torch is lit and its flame sound plays.
        Type("30");
        Assert.True(torch.flameCol.activeSelf && torch.flameSnd.isPlaying);
        // The last of the seven sprites is shown while lit.
        Assert.Same(torch.sprites[6], torch.GetComponent<SpriteRenderer>().sprite);
        var heights = Enumerable.Range(0, 10).Select(i => { Type("1"); return torch.flame.localScale.y; }).ToList();
        // The flame's height flickers within 5 percent of 1 and takes more than five different
        // values over ten frames.
        Assert.True(heights.All(h => h >= 0.95f && h <= 1.05f) && heights.Distinct().Count() > 5);
        Type("50");
        // Fifty frames later the flame and its collider are off and the flame sound is silenced.
        Assert.False(torch.flameCol.activeSelf || torch.flame.gameObject.activeSelf);
        Assert.Equal(0, torch.flameSnd.volume);
        Type("60");
        // While charging, the charge sound plays at a rising pitch above 0.7.
        Assert.True(torch.chargeSnd.isPlaying && torch.chargeSnd.pitch > 0.7f);
        Type("40");
        Assert.True(torch.flameCol.activeSelf);
    }

    [Fact]
    public void FadesRunWhiteThenBlackWithTheFadeSpriteAndADarkLevelDarkensItsSprites()
    {
        SpriteRenderer[] s = null;
        Scene("fx", c =>
        {
            c.darkChar = true;
            // Two sprites at depth 0 and one at depth 60, with the third moved to layer 8.
            s = new[] { 0, 60, 0 }.Select(z => Scenes.SpriteChild("Sprite", null, new Vector3(0, 0, z))).ToArray();
            s[2].gameObject.layer = 8;
        });
        Type("1");
        // Only the sprite at depth 0 on the default layer is darkened to 0.7, and the one at depth
        // 60 and the one on layer 8 keep full colour.
        Assert.Equal("RGBA(0.70, 0.70, 0.70, 1.00) RGBA(1.00, 1.00, 1.00, 1.00) RGBA(1.00, 1.00, 1.00, 1.00)", string.Join(" ", s.Select(r => r.color)));

        // The boot's white fade runs on into the scene.
        Assert.True(ConstantScript.fade.enabled);
        Assert.Equal(Color.white, ConstantScript.fade.color);
        // Eleven more frames end the boot's fade.
        Type("11");
        Assert.False(ConstantScript.fade.enabled);

        // Holding Restart starts a black fade that reloads the scene at its darkest, then clears.
        var control = UnityEngine.Object.FindObjectsOfType(typeof(ControlScript))[0];
        // Restart is held for 31 frames to start the black fade.
        Type("restart 31");
        Type("5");
        // Five frames later the fade sprite is black and at least half opaque.
        Assert.Equal(0, ConstantScript.fade.color.r);
        Assert.InRange(ConstantScript.fade.color.a, 0.5f, 1);
        Type("6");
        // Six more frames reach the darkest point, where the scene reloads with a new
        // ControlScript.
        Assert.NotSame(control, UnityEngine.Object.FindObjectsOfType(typeof(ControlScript))[0]);
        Type("11");
        Assert.False(ConstantScript.fade.enabled);
    }
}
