using System;
using System.IO;

namespace Tests
{
    /// <summary>
    /// The host booted as a new player in a fresh data folder (GAME_DATA_PATH), frames not paced to the clock.
    /// Restart() quits and boots again on the same data, as a player reopening the game.
    /// </summary>
    public sealed class HostFixture : IDisposable
    {
        private readonly string _oldFolder = Environment.GetEnvironmentVariable("GAME_DATA_PATH");

        public readonly string Folder = Path.Combine(Path.GetTempPath(), "host-tests-" + Guid.NewGuid().ToString("N"));

        public Host.Game Game { get; private set; }

        public string BootOutput { get; private set; }

        public HostFixture()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Folder);
            Start();
        }

        public string Do(string line) => Game.Execute(line);

        public string Restart()
        {
            string quit = Game.Quit();
            Start();
            return quit + BootOutput;
        }

        private void Start()
        {
            Game = new Host.Game { RealTime = false };
            BootOutput = Game.Boot();
        }

        public void Dispose()
        {
            Game.Quit();
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", _oldFolder);
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
