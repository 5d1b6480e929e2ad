// The start example: does the engine's part (Host) and sets the game going, then reads one command a
// line from standard input and prints what the game logged, the sounds it played and the UI text
// on screen. Commands: press BUTTON, hold BUTTON, release BUTTON, key KEYCODE, axis NAME VALUE,
// frames N, look (the loaded scenes, the minimap and the player), quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        // The save folder is the first argument, or a folder under the system temp path;
        // CreateDirectory does nothing if it already exists.
        string saves = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "start-example-saves");
        Directory.CreateDirectory(saves);
        Host.Boot(saves);
        // Maps each AudioSource to how many of its Played clips Report has already printed, so
        // each clip is printed once.
        var heard = new Dictionary<AudioSource, int>();
        // Ten frames run and are reported before the first command is read.
        Engine.Frames(10);
        Report(heard);

        string line;
        // Ends on end of input or once Engine.QuitRequested is set.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped without being echoed.
            if (words.Length == 0 || words[0].StartsWith("#"))
                continue;
            // The remaining words are rejoined with single spaces, so "press  Fire  1" gives "Fire
            // 1".
            string arg = string.Join(" ", words.Skip(1));
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                // Only press and key advance a frame themselves; hold, release and axis take
                // effect on the next frames command.
                case "press": Engine.Press(arg); Engine.Frame(); break;
                case "hold": Engine.Hold(arg); break;
                case "release": Engine.Hold(arg, false); break;
                // An unknown key name makes Enum.Parse throw, and nothing here catches it.
                case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg)); Engine.Frame(); break;
                // Reads words[1] and words[2] directly, so fewer than two arguments throws; the
                // invariant culture makes "0.5" parse the same in any locale.
                case "axis": Engine.SetAxis(words[1], float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture)); break;
                case "frames": Engine.Frames(int.Parse(arg)); break;
                case "look": Look(); break;
                // Returns without a final Report.
                case "quit": return 0;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
            Report(heard);
        }
        return 0;
    }

    static void Look()
    {
        var scenes = Engine.LoadedScenes().Select(sc => sc.name);
        Console.WriteLine("  scenes: " + string.Join(", ", scenes));
        GameObject map = GameObject.Find("MapDrawer");
        if (map != null)
        {
            var drawer = map.GetComponent<MapDrawer>();
            Console.WriteLine("  minimap: " + drawer.roomChild.childCount + " rooms, " + drawer.doorChild.childCount + " doors");
        }
        GameManager game = GameManager.Instance;
        // The player line assumes levelManager.actualPlayerRoom is set whenever a player exists.
        if (game.player != null)
            Console.WriteLine("  player: at " + game.player.transform.position + " in room " + game.levelManager.actualPlayerRoom.scenePath
                + ", health " + game.player.GetComponent<PlayerInventory>().health
                + ", weapons " + string.Join(" ", game.player.GetComponent<PlayerInventory>().Inventory));
    }

    static void Report(Dictionary<AudioSource, int> heard)
    {
        foreach (string log in Engine.Log)
            Console.WriteLine("  log: " + log);
        Engine.Log.Clear();
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
        {
            int seen;
            // A source not yet in heard leaves seen at 0, so all its clips print; with 3 clips
            // played and 1 seen, the last 2 print and 3 is stored.
            heard.TryGetValue(source, out seen);
            foreach (AudioClip clip in source.Played.Skip(seen))
                Console.WriteLine("  sound: " + clip.name);
            heard[source] = source.Played.Count;
        }
        // Only enabled Text components with non-empty text are shown.
        var shown = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text != "").Select(t => t.name + ": " + t.text);
        Console.WriteLine("  screen: " + string.Join(" | ", shown));
    }
}
