/*
 * Keeps the scoreboard as a list of turns, each a dictionary from seat to score, and dispatches
 * ScoreboardUpdated with a fresh array of the turns after every change. Turn indexes are 0-based.
 * Updates to a missing turn return false and leave the board untouched.
 */
using System;
using Assets.Game.Scripts.IngameService.Models.Interfaces;
using Assets.Game.Scripts.IngameService.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Game.Scripts.IngameService.Models
{
	class ScoreboardModel : IScoreboardModel
	{
		private List<Dictionary<int, int>> _scoreboard = new List<Dictionary<int, int>>();

		[Inject]
		public ScoreboardUpdatedSignal ScoreboardUpdated { get; set; }

		public bool IsAvailable()
		{
			return GetPlayedTurnCount() > 0;
		}

		public void Clear()
		{
			_scoreboard.Clear();
			ScoreboardUpdated.Dispatch(Get());
		}

		public Dictionary<int, int>[] Get()
		{
			// ToArray copies the list but not the dictionaries, so listeners share the same
			// per-turn dictionaries.
			return _scoreboard.ToArray();
		}

		public void Set(Dictionary<int, int>[] data)
		{
			_scoreboard.Clear();
			_scoreboard.AddRange(data);
			ScoreboardUpdated.Dispatch(Get());
		}

		public int GetPlayedTurnCount()
		{
			return _scoreboard.Count;
		}

		public Dictionary<int, int> GetTurnScores(int turn)
		{
			// An out-of-range turn gives null instead of throwing.
			if (turn < 0 || turn >= _scoreboard.Count) return null;
			return _scoreboard[turn];
		}

		public void AddScores(Dictionary<int, int> scores)
		{
			_scoreboard.Add(scores);
			ScoreboardUpdated.Dispatch(Get());
		}

		public bool UpdateTurnScore(int turn, int slot, int score)
		{
			if (turn < 0 || turn >= _scoreboard.Count) return false;
			// Adds the seat if the turn has no score for it yet, otherwise overwrites the score.
			if (_scoreboard[turn].ContainsKey(slot))
			{
				_scoreboard[turn][slot] = score;
			}
			else
			{
				_scoreboard[turn].Add(slot, score);
			}
			ScoreboardUpdated.Dispatch(Get());
			return true;
		}

		public bool UpdateTurnScores(int turn, Dictionary<int, int> scores)
		{
			if (turn < 0 || turn >= _scoreboard.Count) return false;
			_scoreboard[turn] = scores;
			ScoreboardUpdated.Dispatch(Get());
			return true;
		}

		public bool UpdateLastTurnScores(Dictionary<int, int> scores)
		{
			// On an empty board this passes -1 and returns false.
			return UpdateTurnScores(_scoreboard.Count - 1, scores);
		}
	}
}
