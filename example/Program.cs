// The host: starts the player at the boot scene, or at --scene NAME, and runs a script of taps,
// clicks and waits from a file or standard input.
using System;
using System.IO;
using UnityEngine;

public static class Program {
    public static int Main(string[] args) {
        string scene = Scenes.boot, script = null;
        for (int i = 0; i < args.Length; i++) {
            if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
            else script = args[i];
        }
        Engine.sceneFor = Scenes.builderFor;
        Engine.Start(scene);
        var input = script == null ? Console.In : new StreamReader(script);
        string line;
        while ((line = input.ReadLine()) != null) {
            try {
                Host.command(line);
            } catch (ArgumentException e) {
                Console.WriteLine("Script: " + e.Message);
                return 1;
            }
        }
        return 0;
    }
}
