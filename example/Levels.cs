// The engine's part of loading the playing scenes: the hub, the level and the character prefab (see Scenes.cs).
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    static void RegisterLevels()
    {
        Engine.builders["hub"] = Hub;
        Engine.builders["level"] = Level;
        // The project's 2D gravity: a full jump (jump held) rises about 4 units.
        Physics2D.gravity = new Vector2(0, -100);
    }

    /// <summary>Blank frames for a sprite animation.</summary>
    public static Sprite[] Sprites(int count) => Enumerable.Range(0, count).Select(i => new Sprite(2, 2)).ToArray();

    public static SpriteRenderer SpriteChild(string name, Transform parent, Vector3 position, bool enabled = true)
    {
        var r = Make(name, position, parent).AddComponent<SpriteRenderer>();
        r.sprite = new Sprite(2, 2);
        r.enabled = enabled;
        return r;
    }

    static AnimateSprite Animated(string name, Transform parent, int frames, bool enabled = true)
    {
        var r = SpriteChild(name, parent, parent.position, enabled);
        var a = r.gameObject.AddComponent<AnimateSprite>();
        a.sprites = Sprites(frames);
        return a;
    }

    /// <summary>A solid box on a layer, placed by its corners.</summary>
    public static BoxCollider2D Box(string name, float x0, float y0, float x1, float y1, int layer = 0, bool trigger = false)
    {
        var go = Make(name, new Vector3((x0 + x1) / 2, (y0 + y1) / 2, 0));
        go.layer = layer;
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(x1 - x0, y1 - y0);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// The character prefab: CharacterScript on layer 8 with its box, body and ground mask, its sprite
    /// children, the effects it detaches in Main, the pieces it breaks into, its sound sources and particles.
    /// </summary>
    public static GameObject Character(string name = "Waffle")
    {
        var go = Make(name, Vector3.zero);
        go.layer = 8;
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>().size = new Vector2(1.9f, 2.3f);
        var c = go.AddComponent<CharacterScript>();
        c.groundMask = 1 << 0;
        var frames = Sprites(8);
        foreach (var f in typeof(CharacterScript).GetFields())
        {
            if (f.FieldType == typeof(Sprite[])) f.SetValue(c, frames);
            else if (f.FieldType == typeof(AudioClip)) f.SetValue(c, Clip(f.Name));
            else if (f.FieldType == typeof(AudioSource))
            {
                var snd = Make(f.Name, Vector3.zero, go.transform).AddComponent<AudioSource>();
                snd.clip = Clip(f.Name);
                f.SetValue(c, snd);
            }
            else if (f.FieldType == typeof(ParticleSystem)) f.SetValue(c, Make(f.Name, Vector3.zero, go.transform).AddComponent<ParticleSystem>());
        }
        c.crushSprite = new Sprite(2, 2);
        c.rend = SpriteChild("rend", go.transform, Vector3.zero);
        c.rendAdd = SpriteChild("rendAdd", go.transform, Vector3.zero, false);
        c.glowSprite = SpriteChild("glow", go.transform, Vector3.zero);
        var flame = Animated("flame", go.transform, 4);
        c.flame = flame.transform;
        c.flameChild = Animated("flameChild", c.flame, 4);
        flame.gameObject.SetActive(false);
        c.syrupCrackObj = SpriteChild("syrupCrack", go.transform, Vector3.zero).transform;
        c.syrupCrackObj.gameObject.SetActive(false);
        c.stepDust0 = Animated("stepDust0", go.transform, 8, false).gameObject;
        c.stepDust1 = Animated("stepDust1", go.transform, 8, false).gameObject;
        c.wallSlideDust0 = Animated("wallSlideDust0", go.transform, 8, false).gameObject;
        c.wallSlideDust1 = Animated("wallSlideDust1", go.transform, 8, false).gameObject;
        c.landDust = Animated("landDust", go.transform, 9, false).GetComponent<SpriteRenderer>();
        c.wallJumpDust = Animated("wallJumpDust", go.transform, 9, false).GetComponent<SpriteRenderer>();
        c.ashes = Pieces("ashes", go.transform, true);
        c.soggy = Pieces("soggy", go.transform, true);
        c.slices = Pieces("slices", go.transform, false);
        return Engine.Prefab(go);
    }

    // What the character breaks into: a sound, maybe particles, and pieces with bodies; hidden until its death.
    static Transform Pieces(string name, Transform parent, bool particles)
    {
        var t = Make(name, parent.position, parent).transform;
        t.gameObject.AddComponent<AudioSource>().clip = Clip(name);
        if (particles) t.gameObject.AddComponent<ParticleSystem>();
        for (var i = 0; i < 2; i++)
            SpriteChild(name + i, t, t.position).gameObject.AddComponent<Rigidbody2D>();
        t.gameObject.SetActive(false);
        return t;
    }

    /// <summary>
    /// A waffle iron: its animated sprite (50 frames, with its sound), trigger box, steam and end sound.
    /// An entry iron spawns the character prefab; an exit iron takes it in and leaves for its target.
    /// </summary>
    public static WaffleIronScript Iron(string name, Vector3 position, bool exit, GameObject character, GameObject friend, string target = "")
    {
        var go = Make(name, position);
        go.layer = 9;
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(2, 2);
        box.center = new Vector2(0, 1);
        box.isTrigger = true;
        var iron = go.AddComponent<WaffleIronScript>();
        iron.exit = exit;
        iron.rend = Animated("rend", go.transform, 50);
        iron.rend.spriteSpeed = 0;
        iron.rend.gameObject.AddComponent<AudioSource>();
        iron.waffleSprites = Sprites(50);
        iron.friendSprites = Sprites(50);
        iron.character = character;
        iron.friend = friend;
        iron.steamParticles = Make("steam", position, go.transform).AddComponent<ParticleSystem>();
        iron.steamParticles2 = Make("steam2", position, go.transform).AddComponent<ParticleSystem>();
        iron.endSnd = Make("endSnd", position, go.transform).AddComponent<AudioSource>();
        iron.endClips = new[] { Clip("end0"), Clip("end1") };
        iron.openClip = Clip("open");
        iron.openFlyClip = Clip("openFly");
        iron.closeClip = Clip("close");
        iron.closeFlyClip = Clip("closeFly");
        iron.endClip = Clip("end");
        iron.steamClip = Clip("steam");
        iron.targetLevel = target;
        return iron;
    }

    /// <summary>The camera (see Menus.cs) with the level's borders.</summary>
    public static CameraScript LevelCamera(Vector3 position, float xMin, float xMax, float yMin, float yMax)
    {
        var cam = Camera(position);
        cam.xMin = xMin;
        cam.xMax = xMax;
        cam.yMin = yMin;
        cam.yMax = yMax;
        cam.mirrorCheatString = new[] { "m", "i", "r", "r", "o", "r" };
        return cam;
    }

    // ControlScript with the camera, its HUD of slots under the camera, the pause panel prefab and the music.
    static ControlScript Control(CameraScript cam, int slots)
    {
        var control = Make("Control", Vector3.zero).AddComponent<ControlScript>();
        control.cam = cam.transform;
        control.hud = Make("hud", cam.transform.position + new Vector3(0, 24, 10), cam.transform).transform;
        control.hudIngredients = new Transform[slots];
        for (var i = 0; i < slots; i++)
            control.hudIngredients[i] = SpriteChild("icon" + i, SpriteChild("slot" + i, control.hud, control.hud.position + new Vector3(i * 3 - 4.5f, 0, 0)).transform, control.hud.position + new Vector3(i * 3 - 4.5f, 0, 0), false).transform;
        control.pauseSet = Engine.Prefab(PausePanel());
        control.music = Clip("music", 60);
        return control;
    }

    static CollectableScript Ingredient(int index, Vector3 position)
    {
        var go = Make("ingredient" + index, position);
        go.layer = 9;
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        var ing = go.AddComponent<CollectableScript>();
        ing.ingredientIndex = index;
        ing.rend = SpriteChild("rend", go.transform, position).transform;
        ing.particle = Make("particle", position, go.transform).AddComponent<ParticleSystem>();
        ing.particle.gameObject.AddComponent<AudioSource>();
        return ing;
    }

    /// <summary>
    /// A level (build index 5, level index 1): ground from x -30 to 40 with a pit to its left and the fall
    /// trigger below; a spike hanging at x -6 over the path (jump under it to die); the entry iron at 0;
    /// ingredients 0 and 1 on the path at x 4 and 7, 2 at x -3, and 3 up in the air at x -14 (jump under
    /// it); a block 3 high at x 20 to 24 (the wall) with the exit iron to the hub on top; the hidden
    /// secret exit.
    /// </summary>
    static void Level()
    {
        var waffle = Character("Waffle");
        var friend = Character("Friend");
        var cam = LevelCamera(new Vector3(0, 2, -10), -20, 30, 0, 20);
        var control = Control(cam, 4);
        control.levelIndexSet = 1;
        control.fallLimit = -10;
        control.fallTrigger = Box("fall", -10, -12, 10, -10, 23, true).transform;
        Box("ground", -30, -2, 40, 0);
        Box("wall", 20, 0, 24, 3);
        Box("spike", -7, 4.5f, -5, 5.5f, 21);
        Iron("entry", new Vector3(0, 1.25f, 0), false, waffle, friend);
        Iron("exit", new Vector3(22, 4.25f, 0), true, waffle, friend, "hub");
        var secret = Iron("secret exit", Vector3.zero, true, waffle, friend, "hub");
        secret.hidden = true;
        secret.gameObject.SetActive(false);
        control.secretExit = secret.gameObject;
        Ingredient(0, new Vector3(4, 1.5f, 0));
        Ingredient(1, new Vector3(7, 1.5f, 0));
        Ingredient(2, new Vector3(-3, 1.5f, 0));
        Ingredient(3, new Vector3(-14, 5.5f, 0));
    }

    /// <summary>
    /// The hub (build index 4): ground floor from x -30 to 30 where the entry iron spawns the player,
    /// the door into the level at x 12 (level index 1, always open) with its five ingredient slots, a
    /// gate at x -14 that opens with one final ingredient, and an upper floor at y 153 (x 5 to 30) with
    /// the swap sign and the second spawner.
    /// </summary>
    static void Hub()
    {
        var waffle = Character("Waffle");
        var friend = Character("Friend");
        var cam = LevelCamera(new Vector3(0, 2, -10), -20, 20, 0, 170);
        var control = Control(cam, 0);
        control.swapSprite = SpriteChild("swap sign", null, new Vector3(10, 156, 0));
        control.hubGates = new[] { Box("gate", -16, 0, -14, 8).gameObject };
        control.hubGateNum = new[] { 1 };
        Box("ground", -30, -2, 30, 0);
        Box("upper floor", 5, 151, 30, 153);
        Iron("entry", new Vector3(0, 1.25f, 0), false, waffle, friend);
        var other = Iron("second spawner", new Vector3(16, 154.25f, 0), false, waffle, friend);
        other.otherSpawn = true;
        var door = Iron("door", new Vector3(12, 1.25f, 0), true, waffle, friend, "level");
        door.levelIndex = 1;
        door.lockedBack = SpriteChild("lockedBack", door.transform, door.transform.position);
        door.hubIngredients = new SpriteRenderer[5];
        for (var i = 0; i < 5; i++)
            door.hubIngredients[i] = SpriteChild("ingredient" + i, SpriteChild("slot" + i, door.transform, door.transform.position + new Vector3(i - 2, 3, 0)).transform, door.transform.position + new Vector3(i - 2, 3, 0), false);
    }
}
