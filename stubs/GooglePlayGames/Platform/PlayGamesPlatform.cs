// Stand-in for Google Play Games' GooglePlayGames.PlayGamesPlatform: no Play Games service; the local player (named after
// the machine's user) always signs in, and leaderboards keep each board's best reported score in memory.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform _instance;

        static PlayGamesPlatform()
        {
            UnityEngine.Engine.Resetting += () => _instance = null;
        }

        private readonly Dictionary<string, long> _bestScores = new Dictionary<string, long>();
        private readonly string _playerId;
        private bool _authenticated;

        private PlayGamesPlatform()
        {
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.UserName));
            _playerId = "g" + BitConverter.ToUInt64(hash, 0) % 100000000000000000UL;
        }

        public static PlayGamesPlatform Instance => _instance ??= new PlayGamesPlatform();

        // The configuration asks for nothing the stand-in does differently.
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            _instance = new PlayGamesPlatform();
        }

        public bool IsAuthenticated()
        {
            return _authenticated;
        }

        public void Authenticate(Action<bool, string> callback)
        {
            _authenticated = true;
            Debug.Log("[PlayGames] Signed in " + _playerId);
            callback?.Invoke(true, null);
        }

        // A code only the signed-in player gets; the same player always gets the same one.
        public string GetServerAuthCode()
        {
            return _authenticated ? "code-" + _playerId : null;
        }

        public void SignOut()
        {
            Debug.Log("[PlayGames] Signed out " + _playerId);
            _authenticated = false;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (_authenticated && (!_bestScores.TryGetValue(board, out var best) || score > best))
            {
                _bestScores[board] = score;
            }
            Debug.Log($"[PlayGames] Report {score} to {board}: {(_authenticated ? "sent" : "not signed in")}");
            callback?.Invoke(_authenticated);
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Debug.Log(_bestScores.TryGetValue(leaderboardId, out var best)
                ? $"[PlayGames] Leaderboard {leaderboardId}: {_playerId} {best}"
                : $"[PlayGames] Leaderboard {leaderboardId}: no scores");
        }
    }
}
