// The engine's part of loading the menus' scenes: splash, menu, intro and credits (see Scenes.cs).
using System;
using UnityEngine;

public static partial class Scenes
{
    static void RegisterMenus()
    {
        Engine.builders["splash"] = () => { };
        Engine.builders["menu"] = () => { };
        Engine.builders["intro"] = () => { };
        Engine.builders["credits"] = () => { };
    }
}
