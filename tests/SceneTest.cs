// A fresh game scene for each test, driven through the player's own commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public abstract class SceneTest
{
    protected SceneTest()
    {
        // Unity destroys objects at the end of a frame, so a frame runs before the singletons are
        // cleared and Program.Start builds the scene anew.
        foreach (var g in Engine.AllObjects().Where(g => g.transform.parent == null).ToList()) UnityEngine.Object.Destroy(g);
        Engine.RunFrame();
        SimuManager.Instance = null;
        StateChangeDistanceDatas.Instance = null;
        Program.Start();
    }

    /// <summary>
    /// Runs the commands one after another.
    /// </summary>
    protected static void Do(params string[] commands) => Array.ForEach(commands, Program.Run);

    /// <summary>What the commands print.</summary>
    protected static string Printed(params string[] commands)
    {
        // The console is restored in finally even if a command throws.
        TextWriter console = Console.Out, output = new StringWriter();
        Console.SetOut(output);
        try { Do(commands); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    protected static T Find<T>(string name) where T : Component => SceneKit.Find<T>(name);

    /// <summary>
    /// A name that matches no object, or only inactive ones, gives false.
    /// </summary>
    protected static bool Active(string name) => Engine.AllObjects().Any(g => g.name == name && g.activeInHierarchy);
}
