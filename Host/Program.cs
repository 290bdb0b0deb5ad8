// The start: boots the game and reads commands from standard input, one per line, until it ends (see Game).
using System;

namespace Host
{
    public static class Program
    {
        public static void Main()
        {
            var game = new Game();
            Console.Write(game.Boot());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected && line.Trim() != "") Console.WriteLine("> " + line.Trim());
                Console.Write(game.Execute(line));
            }
            Console.Write(game.Quit());
        }
    }
}
