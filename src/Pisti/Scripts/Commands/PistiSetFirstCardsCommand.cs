using Assets.Pisti.Scripts.Models.Interfaces;
using Assets.Pisti.Scripts.Models.VOs;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace Assets.Pisti.Scripts.Commands
{
	/// <summary>
	/// Reads a deal ("$SS") or a running game's state ("$SHG") into GameDetailsVO.
	/// </summary>
	internal class PistiSetFirstCardsCommand : Command
	{
		[Inject]
		public string Command { get; set; }
		[Inject]
		public ISFSObject Data { get; set; }
		[Inject]
		public BaseEvent Event { get; set; }
		[Inject]
		public IPistiModel PistiModel { get; set; }
		[Inject]
		public PistiSetFirstCardsSignal PistiSetFirstCards { get; set; }

		public override void Execute()
		{
			if (this.Command != PistiExtensionCommands.SetFirstCards && this.Command != PistiExtensionCommands.SetHalfGame) return;

			var vo = new GameDetailsVO
			{
				FirstTime = Data.GetBool("ft"),
				Scores = Data.GetIntArray("sc"),
				RemainingCards = Data.GetInt("rc"),
				LastCard = Data.GetInt("lc"),
				OwnCards = Data.GetIntArray("oc"),
				DeskCards = Data.GetIntArray("dc"),
				FirstCardsTaken = Data.GetBool("fct"),
				NextSlot = Data.GetInt("ns")
			};

			// Kept in the model too: a table view that registers later rebuilds the game from it.
			PistiModel.GameDetails = vo;
			PistiSetFirstCards.Dispatch(vo);
			Fail();
		}
	}
}
