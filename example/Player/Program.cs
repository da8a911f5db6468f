using System;
using UnityEngine;

namespace Player
{
    // dotnet run --project example/Player -- [--data DIR] [--seed N], then one command a line on standard input.
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = "PlayerData";
            int seed = Environment.TickCount;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
            }
            Host host = new Host(data, seed);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                if (!host.Execute(line)) break;
            }
            if (Engine.quitRequested) Console.WriteLine("Application.Quit");
            return 0;
        }
    }
}
