// The engine's part of loading a scene: each scene's objects, components and field values that its scripts
// read, built in code. Art and sound are blank placeholders: sprites with a size and no pixels, clips
// with a length and no samples.
using System;
using UnityEngine;

public static partial class Scenes
{
    public static void Register()
    {
        Engine.levels = new[] { "load", "splash", "menu", "intro", "hub", "level", "credits" };
        Engine.builders["load"] = Load;
        RegisterMenus();
        RegisterLevels();
    }

    public static GameObject Make(string name, Vector3 position, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    public static AudioClip Clip(string name, float length = 1) => new AudioClip(name, length);

    static void Load()
    {
        var go = new GameObject("GlobalConstant");
        var constant = go.AddComponent<ConstantScript>();
        constant.music = go.AddComponent<AudioSource>();
        constant.introClip = Clip("intro", 10);
        constant.levelIngredientsTemp = new LevelIngredients[17];
        for (var i = 0; i < 17; i++)
        {
            constant.levelIngredientsTemp[i] = Make("LevelIngredients" + i, Vector3.zero).AddComponent<LevelIngredients>();
            constant.levelIngredientsTemp[i].ingredients = new bool[4];
        }
        constant.completedLevelsTemp = new bool[17];
        constant.resolutionsTemp = new[] { new Vector2(1280, 720), new Vector2(1600, 900), new Vector2(1920, 1080) };
    }
}
