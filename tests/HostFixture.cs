using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TorvaRio;
using TorvaRio.DeadlyRage;
using TorvaRio.DeadlyRage.Combat;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The host booted as a new player in a fresh data folder (GAME_DATA_PATH), frames not paced to the clock, played
    /// through its typed commands: every command must run without an error.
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

        public string Do(params string[] lines)
        {
            string output = string.Concat(lines.Select(Game.Execute));
            Assert.DoesNotContain("error:", output);
            return output;
        }

        public string Screen() => Game.Screen();

        // whileClosed runs between the quit and the new boot, as time passing with the game closed.
        public void Restart(Action whileClosed = null)
        {
            Game.Quit();
            whileClosed?.Invoke();
            Start();
        }

        // From the map: the level's point, Start, the loading screen's tap (after the given commands on the map).
        public HostFixture FromMap(string level, params string[] onMap)
        {
            Do("call PrivacyAgreement.Accept", "call LevelManager.CompleteLevel Level1");
            if (level == "Level2") Do("call LevelManager.CompleteLevel Quest1");
            Do("call StartWindow.LoadGame", "wait 1");
            Do(onMap);
            Do("tap " + Regex.Match(Screen(), @"(\w+): button, point " + level + ",").Groups[1].Value);
            Do("call LevelSelectionWindow.StartLevel", "wait 2", "tap TapToEnd", "wait 2");
            Assert.Contains("combat: Run", Screen());
            return this;
        }

        public IPerson Person(string id) => Context.Instance.Get<ITargetsManager>().GetPerson(id);

        public IPerson[] Enemies => Context.Instance.GetGameObjects<IPerson>().Where(p => p.GroupId != 0 && !p.IsDead()).ToArray();

        // A quick way through a wave: each living enemy dies as from a blow.
        public void KillEnemies()
        {
            foreach (IPerson enemy in Enemies) enemy.Suicide();
        }

        public IProgressManager Progress => Context.Instance.Get<IProgressManager>();

        public float Time => Context.Instance.Get<ICombatManager>().CombatTime;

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
