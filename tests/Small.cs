using System;
using UnityEngine;

/// <summary>The small scenes of the hazard, liquid and mechanism tests: the example's level with some objects added.</summary>
public abstract class Small : Game
{
    protected static ControlScript Control;
    protected static CharacterScript Player => ControlScript.playerStatic.GetComponent<CharacterScript>();

    /// <summary>Starts the program and loads the level with what build adds; the player spawns about 50 frames in.</summary>
    protected static void Level(Action build)
    {
        Start();
        Engine.builders["level"] += () =>
        {
            Control = GameObject.Find("Control").GetComponent<ControlScript>();
            build();
        };
        Engine.Load("level");
    }

    /// <summary>A box on a layer (a trigger by default) holding a script, centred at x, y.</summary>
    protected static T Add<T>(string name, float x, float y, float w = 2, float h = 2, int layer = 0, bool trigger = true) where T : Component =>
        Scenes.Box(name, x - w / 2, y - h / 2, x + w / 2, y + h / 2, layer, trigger).gameObject.AddComponent<T>();

    protected static AudioSource Snd(GameObject go)
    {
        var snd = go.AddComponent<AudioSource>();
        snd.clip = Scenes.Clip(go.name);
        return snd;
    }

    protected static T Child<T>(string name, Transform parent) where T : Component => Scenes.Make(name, parent.position, parent).AddComponent<T>();

    /// <summary>Sets the player down at x, y at rest.</summary>
    protected static void Put(float x, float y)
    {
        ControlScript.playerStatic.position = new Vector3(x, y, 0);
        Player.rigidbody2D.velocity = Vector2.zero;
    }
}
