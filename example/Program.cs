// Plays Unity's part: registers the scenes, starts one, runs frames and delivers typed commands.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string scene = "main";
            string persist = Path.Combine(Path.GetTempPath(), "match3-example");
            // Flags are read in pairs, so a trailing flag with no value is ignored and unknown
            // flags are skipped. --level must parse as an int and --ad as a ShowResult name, or
            // parsing throws.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--scene") scene = args[i + 1];
                else if (args[i] == "--level") Scenes.Level = int.Parse(args[i + 1]);
                else if (args[i] == "--ad") Advertisement.Result = Enum.Parse<ShowResult>(args[i + 1]);
                else if (args[i] == "--persist") persist = args[i + 1];
            }
            // The persist folder, which defaults to match3-example under the temp path, is created
            // before the engine is reset with it.
            Directory.CreateDirectory(persist);
            Engine.Reset(persist);
            Scenes.RegisterAll();
            // The chosen scene loads only after all scenes are registered, and one frame runs
            // before any command is read.
            SceneManager.LoadScene(scene);
            Engine.Frame();
            string line;
            // Reads until end of input or quit. Blank lines and lines starting with # are skipped;
            // the rest are echoed after > and then run.
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                if (!Command(line)) break;
            }
        }

        // Runs one typed command; false on quit.
        public static bool Command(string line)
        {
            // The first space splits the verb from the argument, so "click Play" gives verb click
            // and arg Play; a line with no space gets an empty arg.
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (verb)
            {
                case "click":
                    if (!Engine.Click(arg)) Console.WriteLine("no active button: " + arg);
                    break;
                case "wait":
                    // Parsed with the invariant culture, so 0.5 means half a second in any locale.
                    // Wait, show and unknown commands all return before the frame at the end.
                    Engine.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture), true);
                    return true;
                case "key":
                    Engine.Key(Enum.Parse<KeyCode>(arg));
                    break;
                case "offline":
                    Engine.Online = false;
                    break;
                case "online":
                    Engine.Online = true;
                    break;
                case "show":
                    Console.Write(Engine.Dump());
                    return true;
                case "scene":
                    SceneManager.LoadScene(arg);
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command: " + verb);
                    return true;
            }
            // Click, key, offline, online and scene each end with exactly one frame.
            Engine.Frame();
            return true;
        }
    }
}
