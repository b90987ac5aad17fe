// The start: does the engine's part and no more. Loads the scene named on the command line and runs
// frames, one command a line from standard input:
//   <KeyCode> [frames]   press that key (held for that many frames, 1 by default) and run a frame
//   wait N               run N frames
//   mouse X Y [0|1|2]    move the mouse (and click that button) and run a frame
//   quit                 stop
// At the end of its input it runs 300 more frames and exits 0.
using System;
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
                default:
                    KeyCode key;
                    if (!Enum.TryParse(words[0], out key))
                    {
                        Console.Error.WriteLine("unknown command: " + line);
                        break;
                    }
                    int frames = words.Length > 1 ? int.Parse(words[1]) : 1;
                    Input.Press(key, frames);
                    Engine.Run(frames);
                    break;
            }
        }
        Engine.Run(300);
        return 0;
    }
}
