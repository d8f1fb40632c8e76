using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>
    /// Starts the game as Unity would: loads the first scene and runs frames on simulated time,
    /// while the typed commands stand for the mouse and the keys.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = "Boot";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--seed" && i + 1 < args.Length)
                    UnityEngine.Random.InitState(int.Parse(args[++i]));
                else
                    scene = args[i];
            }

            Scenes.RegisterAll();
            SceneManager.sceneLoaded += (s, mode) => Console.WriteLine("[scene] " + s.name);
            EngineHost.LoadScene(scene);
            // The first second runs before the first command, so the boot has opened its screen.
            EngineHost.Run(1f);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                    break;
                string answer = Commands.Run(line);
                if (answer.Length > 0)
                    Console.WriteLine(answer);
            }
            return 0;
        }
    }
}
