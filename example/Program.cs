// The start: builds the game's scene, runs its frames and reads commands from standard input, one a
// line, until quit or the end of the input.
using System;
using System.IO;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // With no --data argument, the game data is read from a "game-data" folder under the
            // current working directory.
            string data = Path.Combine(Directory.GetCurrentDirectory(), "game-data");
            string channel = "1007";
            bool verbose = false;
            bool exitDialog = false;
            // The --data and --channel options take the next argument as their value by advancing
            // i, so the loop does not read that value again as an option.
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--data":
                        data = args[++i];
                        break;
                    case "--channel":
                        channel = args[++i];
                        break;
                    case "--verbose":
                        verbose = true;
                        break;
                    case "--exit-dialog":
                        exitDialog = true;
                        break;
                    // Any other argument prints the usage and the command list, then exits with
                    // code 2 before the scene is built.
                    default:
                        Console.WriteLine("usage: Example [--data DIR] [--channel CODE] [--verbose] [--exit-dialog]\ncommands:\n" + App.Commands);
                        return 2;
                }
            }

            App app = new App(data, channel, verbose, exitDialog);
            app.Start();
            string line;
            // Commands are read one per line until standard input ends (ReadLine returns null) or
            // Run returns false. Both cases exit with code 0.
            while ((line = Console.ReadLine()) != null)
            {
                if (!app.Run(line))
                {
                    break;
                }
            }
            return 0;
        }
    }
}
