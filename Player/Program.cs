// The start: does the engine's part and no more. Loads the scene named on the command line and runs
// frames, one command a line from standard input:
//   <KeyCode>... [frames] press those keys together (held for that many frames, 1 by default) and
//                        run those frames, e.g. `LeftControl H`
//   down <KeyCode>...    hold those keys (or mouse buttons, Mouse0..2) until `up`, and run a frame
//   up <KeyCode>...      let them go and run a frame
//   wait N               run N frames
//   mouse X Y [0|1|2]    move the mouse (and click that button) and run a frame
//   type TEXT            type TEXT (any characters, as Input.inputString gives them) and run a frame
//   look PATH            print the sprites under the object at PATH as a grid by their positions
//                        (rows by y, top first; columns by x): `#` lit, `.` dark
//   quit                 stop
// At the end of its input it runs 300 more frames and exits 0.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: Player <Scene>   (MainMenu, test2, cutscene, Workshop)");
            return 2;
        }
        Engine.LoadScene(args[0]);
        Engine.Step();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            switch (words[0])
            {
                case "quit":
                    return 0;
                case "wait":
                    Engine.Run(words.Length > 1 ? int.Parse(words[1]) : 1);
                    break;
                case "mouse":
                    Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                    if (words.Length > 3) Input.Press(KeyCode.Mouse0 + int.Parse(words[3]), 1);
                    Engine.Step();
                    break;
                case "type":
                    Input.Type(line.TrimStart().Substring(4).TrimStart());
                    Engine.Step();
                    break;
                case "look":
                    Look(words.Length > 1 ? words[1] : "");
                    break;
                case "down":
                case "up":
                    foreach (var name in words.Skip(1))
                    {
                        KeyCode held;
                        if (!Enum.TryParse(name, out held)) Console.Error.WriteLine("unknown key: " + name);
                        else if (words[0] == "down") Input.Press(held, int.MaxValue);
                        else Input.Release(held);
                    }
                    Engine.Step();
                    break;
                default:
                    int frames;
                    var keys = words;
                    if (words.Length > 1 && int.TryParse(words[words.Length - 1], out frames)) keys = words.Take(words.Length - 1).ToArray();
                    else frames = 1;
                    KeyCode key;
                    if (!keys.All(k => Enum.TryParse(k, out key)))
                    {
                        Console.Error.WriteLine("unknown command: " + line);
                        break;
                    }
                    foreach (var k in keys) Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), k), frames);
                    Engine.Run(frames);
                    break;
            }
        }
        Engine.Run(300);
        return 0;
    }

    /// <summary>Rendering is data only: a sprite is lit when its colour is brighter than half (its
    /// brightest channel times its alpha), else dark.</summary>
    private static void Look(string path)
    {
        var root = GameObject.Find(path);
        if (root == null)
        {
            Console.WriteLine("look " + path + ": not found");
            return;
        }
        var sprites = root.GetComponentsInChildren<tk2dBaseSprite>();
        var xs = sprites.Select(s => Mathf.Round(s.transform.position.x)).Distinct().OrderBy(x => x).ToList();
        var ys = sprites.Select(s => Mathf.Round(s.transform.position.y)).Distinct().OrderByDescending(y => y).ToList();
        var rows = ys.Select(y => new string(' ', xs.Count).ToCharArray()).ToArray();
        foreach (var s in sprites)
        {
            var c = s.color;
            rows[ys.IndexOf(Mathf.Round(s.transform.position.y))][xs.IndexOf(Mathf.Round(s.transform.position.x))] = Mathf.Max(c.r, c.g, c.b) * c.a > 0.5f ? '#' : '.';
        }
        Console.WriteLine("look " + path + ":");
        foreach (var row in rows) Console.WriteLine(new string(row));
    }
}
