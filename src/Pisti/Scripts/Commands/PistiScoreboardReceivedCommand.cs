using System.Collections.Generic;
using Assets.Game.Scripts.IngameService.Models.Interfaces;
using Assets.Game.Scripts.Signals.API;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace Assets.Pisti.Scripts.Commands
{
	/// <summary>
	/// Reads the "$GST" reply, one object per hand mapping each seat number to its score, into
	/// the scoreboard model.
	/// </summary>
	internal class PistiScoreboardReceivedCommand : Command
	{
		[Inject]
		public string Command { get; set; }
		[Inject]
		public ISFSObject Data { get; set; }
		[Inject]
		public BaseEvent Event { get; set; }
		[Inject]
		public IScoreboardModel ScoreboardModel { get; set; }
		[Inject]
		public ScoreboardReadySignal ScoreboardReady { get; set; }
		[Inject]
		public ScoreboardFailedSignal ScoreboardFailed { get; set; }

		public override void Execute()
		{
			if (this.Command != PistiExtensionCommands.GetScoreboard) return;

			var hands = new List<Dictionary<int, int>>();
			ISFSArray arr = Data.GetSFSArray("h");
			for (int i = 0; arr != null && i < arr.Size(); i++)
			{
				ISFSObject hand = arr.GetSFSObject(i);
				var scores = new Dictionary<int, int>();
				foreach (var slot in hand.GetKeys())
				{
					scores.Add(int.Parse(slot), hand.GetInt(slot));
				}
				hands.Add(scores);
			}
			ScoreboardModel.Set(hands.ToArray());

			// With no hand played yet there is nothing to show.
			if (ScoreboardModel.IsAvailable())
				ScoreboardReady.Dispatch();
			else
				ScoreboardFailed.Dispatch();
			Fail();
		}
	}
}
