// The engine's part of loading the playing scenes: the hub, the level and the character prefab (see Scenes.cs).
using System;
using UnityEngine;

public static partial class Scenes
{
    static void RegisterLevels()
    {
        Engine.builders["hub"] = () => { };
        Engine.builders["level"] = () => { };
    }
}
