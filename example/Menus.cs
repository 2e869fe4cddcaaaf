// The engine's part of loading the menus' scenes: splash, menu, intro and credits (see Scenes.cs).
using System;
using UnityEngine;

public static partial class Scenes
{
    static void RegisterMenus()
    {
        Engine.builders["splash"] = SplashScene;
        Engine.builders["menu"] = MenuScene;
        Engine.builders["intro"] = IntroScene;
        Engine.builders["credits"] = CreditsScene;
    }

    /// <summary>The camera with CameraScript and its fade sprite, which CameraScript hands to ConstantScript.</summary>
    public static CameraScript Camera(Vector3 position)
    {
        var go = Make("Main Camera", position);
        go.AddComponent<UnityEngine.Camera>();
        var script = go.AddComponent<CameraScript>();
        script.fade = Make("Fade", position + new Vector3(0, 0, 1), go.transform).AddComponent<SpriteRenderer>();
        script.fade.sprite = new Sprite(40, 24);
        script.fade.enabled = false;
        return script;
    }

    /// <summary>The pause panel: PauseScript, its sound, the 2x2 tiles (0 resume, 1 exit, 2 stats, 3 settings) and its texts.</summary>
    public static GameObject PausePanel()
    {
        var go = Make("Pause", Vector3.zero);
        go.AddComponent<AudioSource>();
        var pause = go.AddComponent<PauseScript>();
        pause.squares = new SpriteRenderer[4];
        for (var i = 0; i < 4; i++)
        {
            pause.squares[i] = Make("Square" + i, new Vector3(i % 2 == 0 ? -2.5f : 2.5f, i < 2 ? 2.5f : -2.5f, 0), go.transform).AddComponent<SpriteRenderer>();
            pause.squares[i].sprite = new Sprite(4.5f, 4.5f);
        }
        pause.initialColor = new Color(1, 1, 1, 0.5f);
        pause.selectedColor = Color.white;
        pause.confirmColor = new Color(1, 0.8f, 0.3f, 1);
        foreach (var pair in ("resumeText=Resume exitText=Exit menuText=Menu confirmText=Are\nyou\nsure? yesText=Yes noText=No "
            + "statsText=Stats settingsText=Settings graphicsText=Graphics audioText=Audio controlsText=Controls saveText=Save "
            + "resolutionText=Resolution fullscreenText= vsyncText= particleText= glowText= sizeText= sfxText= musicText= "
            + "autoText= toggleText= restartText= deleteSaveText= ingredientText= foodText= percentText= timeText= deathText= jumpText=").Split(' '))
        {
            var p = pair.Split('=');
            var text = Make(p[0], Vector3.zero, go.transform).AddComponent<TextMesh>();
            text.text = p[1];
            var shown = p[0] == "resumeText" || p[0] == "statsText" || p[0] == "settingsText";
            text.color = new Color(1, 1, 1, shown ? 1 : 0);
            var r = text.gameObject.AddComponent<MeshRenderer>();
            r.enabled = shown;
            typeof(PauseScript).GetField(p[0]).SetValue(pause, r);
        }
        pause.ingredientSprite = StatSprite("IngredientSprite", go.transform);
        pause.foodSprite = StatSprite("FoodSprite", go.transform);
        pause.cursorClip = Clip("cursor", 0.1f);
        pause.confirmClip = Clip("confirm", 0.3f);
        pause.cancelClip = Clip("cancel", 0.3f);
        pause.enterClip = Clip("enter", 0.5f);
        pause.exitClip = Clip("exit", 0.5f);
        return go;
    }

    static SpriteRenderer StatSprite(string name, Transform parent)
    {
        var r = Make(name, Vector3.zero, parent).AddComponent<SpriteRenderer>();
        r.sprite = new Sprite(1, 1);
        r.color = new Color(1, 1, 1, 0);
        r.enabled = false;
        var anim = r.gameObject.AddComponent<AnimateSprite>();
        anim.sprites = new[] { r.sprite, new Sprite(1, 1) };
        anim.enabled = false;
        return r;
    }

    static void SplashScene()
    {
        var logo = Make("Logo", Vector3.zero);
        logo.AddComponent<AudioSource>().clip = Clip("spin", 0.5f);
        var splash = logo.AddComponent<SplashScreenScript>();
        splash.particles = Make("Particles", Vector3.zero, logo.transform).AddComponent<ParticleSystem>();
        splash.endClip = Clip("logo", 1);
        Camera(new Vector3(0, 0, -10));
    }

    static void MenuScene()
    {
        var cam = Camera(new Vector3(0, 0, -10));
        var control = Make("Control", Vector3.zero).AddComponent<ControlScript>();
        control.cam = cam.transform;
        control.hudIngredients = new Transform[0];
        control.music = Clip("menu", 60);
        control.menuPause = PausePanel();
        var title = Make("Title", new Vector3(0, 10, 0));
        title.AddComponent<AudioSource>().clip = Clip("title", 2);
        control.title = title.transform;
        control.menuButtonText = Make("Text", Vector3.zero, Make("MenuButton", new Vector3(0, -15, 0)).transform).AddComponent<TextMesh>();
        control.menuButtonText.text = "Press Any Key";
    }

    static void IntroScene()
    {
        Camera(new Vector3(0, 0, -10));
        var go = Make("Intro", Vector3.zero);
        var intro = go.AddComponent<Intro>();
        intro.waffleIron = Make("WaffleIron", Vector3.zero).AddComponent<Animator>();
        intro.waffleIron.enabled = false;
        intro.hangLight = Make("HangLight", new Vector3(0, 5, 0)).AddComponent<Light>();
        intro.hangLight.intensity = 0;
        intro.waffleCloseSnd = Sound(go, "close", 1);
        intro.waffleFlySnd = Sound(go, "fly", 2);
        intro.pourSnd = Sound(go, "pour", 2);
        go.AddComponent<IntroAnimation>();
    }

    static AudioSource Sound(GameObject go, string clip, float length, float volume = 0)
    {
        var s = Make(clip, Vector3.zero, go.transform).AddComponent<AudioSource>();
        s.clip = Clip(clip, length);
        s.volume = volume;
        return s;
    }

    static void CreditsScene()
    {
        var cam = Camera(new Vector3(0, 0, -10));
        var credits = Make("Credits", new Vector3(0, -10, 0)).AddComponent<CreditsScript>();
        credits.txt = new TextAsset("Credits\n\nA game about a waffle\n\nThanks for playing");
        credits.txtMesh = credits.gameObject.AddComponent<TextMesh>();
        var control = Make("Control", Vector3.zero).AddComponent<ControlScript>();
        control.cam = cam.transform;
        control.hudIngredients = new Transform[0];
        control.hud = Make("Hud", new Vector3(0, 24, 0), cam.transform).transform;
        control.pauseSet = Engine.Prefab(PausePanel());
    }
}

/// <summary>The intro's animation: its events, sent to Intro at their times as the engine's animator does.</summary>
public class IntroAnimation : MonoBehaviour
{
    static readonly (float time, string name)[] events =
    {
        (0.5f, "StartWaffleIron"), (1.5f, "PourSnd"), (3, "CloseWaffleIron"), (4, "FlyWaffleIron"), (5, "LightOff"), (9.5f, "ExitIntro"),
    };
    int next;

    void Update()
    {
        for (; next < events.Length && Time.timeSinceLevelLoad >= events[next].time; next++)
            Engine.Send(gameObject, events[next].name);
    }
}
