// The engine's part of starting the game's scripts: the scenes are built in code (Scenes.cs), frames run
// at 60 a second, and each typed line holds inputs for some frames, then prints what the screen would show.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Console.WriteLine(Host.Start(args.Length > 0 ? args[0] : "load"));
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.WriteLine(Host.Run(line));
    }
}

public static class Host
{
    static readonly Dictionary<string, string> buttons = new Dictionary<string, string>
    {
        ["jump"] = "Jump", ["sprint"] = "Sprint", ["pause"] = "Pause", ["confirm"] = "Confirm",
        ["cancel"] = "Cancel", ["restart"] = "Restart", ["show"] = "Show Ingredients",
    };

    /// <summary>A new start of the program: the scripts' statics as at launch, the engine empty, one scene loaded.</summary>
    public static string Start(string scene = "load")
    {
        foreach (var type in typeof(ConstantScript).Assembly.GetTypes())
        {
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral))
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            type.TypeInitializer?.Invoke(null, null);
        }
        Engine.Reset();
        Scenes.Register();
        // The game's first scene holds the GlobalConstant that every other scene reads, so it comes first.
        if (scene != "load") Engine.Load("load");
        Engine.Load(scene);
        return Status();
    }

    /// <summary>One typed line: the inputs named are held for the number of frames given (1 by default).</summary>
    public static string Run(string line)
    {
        var words = line.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var frames = 1;
        for (var i = 0; i < words.Length; i++)
        {
            var w = words[i];
            if (int.TryParse(w, out var n)) frames = n;
            else if (w == "left" || w == "right") Input.axes["Horizontal"] = w == "left" ? -1 : 1;
            else if (w == "up" || w == "down") Input.axes["Vertical"] = w == "down" ? -1 : 1;
            else if (w == "key" && i + 1 < words.Length) Input.held.Add("key " + words[++i]);
            else if (w == "wheel" && i + 1 < words.Length) Input.axes["Mouse ScrollWheel"] = float.Parse(words[++i]);
            else if (w == "mouse" && i + 2 < words.Length)
            {
                Input.mousePosition = new Vector3(float.Parse(words[++i]), float.Parse(words[++i]), 0);
                Input.held.Add("mouse 0");
            }
            else if (buttons.TryGetValue(w, out var b)) Input.held.Add(b);
        }
        for (var f = 0; f < frames && !Engine.quit; f++)
            Engine.Step();
        // The line's inputs are let go before the next line, so that its inputs are pressed anew.
        Input.held.Clear();
        Input.EndFrame();
        Input.axes.Clear();
        return Status();
    }

    /// <summary>One line of what the screen would show.</summary>
    public static string Status()
    {
        var s = "scene " + Application.loadedLevelName;
        if (ConstantScript.fadeBlackTime > 0) s += " | fade black";
        else if (ConstantScript.fadeWhiteTime > 0) s += " | fade white";
        var player = ControlScript.playerStatic ? ControlScript.playerStatic.GetComponent<CharacterScript>() : null;
        if (player)
        {
            var p = player.transform.position;
            s += $" | player ({p.x:0.00}, {p.y:0.00})";
            if (player.grounded) s += " grounded";
            if (player.dead) s += " dead";
            if (player.onFire || player.burnState > 0) s += " burning" + player.burnState;
            if (player.waterState > 0) s += " wet" + player.waterState;
            if (player.syrupState > 0) s += " syrup" + player.syrupState;
            if (player.butterSoaked) s += " butter";
        }
        if (ControlScript.collectedIngredients != null && ControlScript.collectedIngredients.Length > 0)
            s += " | ingredients " + string.Concat(ControlScript.collectedIngredients.Select(c => c ? "x" : "-"));
        s += $" | deaths {ConstantScript.deaths} jumps {ConstantScript.jumps}";
        foreach (CreditsScript credits in UnityEngine.Object.FindObjectsOfType(typeof(CreditsScript)))
            s += $" | credits at {credits.transform.position.y:0.00}";
        var pause = ControlScript.pauseObj ? ControlScript.pauseObj.GetComponent<PauseScript>() : null;
        if (ControlScript.paused && pause)
        {
            var texts = pause.GetComponentsInChildren<TextMesh>().Where(t => t.GetComponent<MeshRenderer>() is MeshRenderer r && r.enabled && t.color.a > 0.1f);
            s += $" | paused, tile {pause.selected}: " + string.Join(", ", texts.Select(t => t.text.Replace("\n", " ")));
        }
        return s;
    }
}
