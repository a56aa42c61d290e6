// The start program: does Unity's part for the game. It builds the scene, runs the frames and
// reads one command a line from standard input (or from a file given as argument).
using System;
using System.IO;

namespace Telvanex.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string prefs = "a7.prefs.json", scene = "game", file = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--prefs") prefs = args[++i];
                else if (args[i] == "--scene") scene = args[++i];
                else file = args[i];
            }
            Shell shell = new Shell(Console.Out);
            shell.Start(scene, prefs);
            TextReader input = file == null ? Console.In : new StreamReader(file);
            string line;
            while (!shell.Quit && (line = input.ReadLine()) != null)
            {
                shell.Run(line);
            }
            return 0;
        }
    }
}
