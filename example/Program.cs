// The start: `dotnet run --project example` loads the first scene (Cover) and reads commands from
// standard input, one a line; after each it prints what a player would see. See README.md.
using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Game.Boot();
            Host.Load("Cover");
            Host.Frame();
            Console.Write(Game.Report());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.WriteLine("> " + line);
                try
                {
                    Console.Write(Game.Run(line));
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            PlayerPrefs.Save();
            Game.Scores.Stop();
            return 0;
        }
    }
}
