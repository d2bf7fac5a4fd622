/*
 * Scores as an array of per-turn dictionaries keyed by slot; turns are appended, read by index and
 * updated singly or in bulk, each update returning a bool.
 */
using System.Collections.Generic;

namespace Assets.Game.Scripts.IngameService.Models.Interfaces
{
    internal interface IScoreboardModel
    {
        bool IsAvailable();
        void Clear();
        Dictionary<int, int>[] Get();
        void Set(Dictionary<int, int>[] data);
        int GetPlayedTurnCount();
        Dictionary<int, int> GetTurnScores(int turn);
        void AddScores(Dictionary<int, int> scores);
        bool UpdateTurnScore(int turn, int slot, int score);
        bool UpdateTurnScores(int turn, Dictionary<int, int> scores);
        bool UpdateLastTurnScores(Dictionary<int, int> scores);
    }
}
