/*
 * Maps the short keys of a played-card response onto CardPlayedVO and dispatches it. Other
 * responses return at once.
 */
using Assets.Pisti.Scripts.Models.VOs;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace Assets.Pisti.Scripts.Commands
{
	/// <summary>
	/// Reads a played card ("$TC", sent to every seat, the player's own included) into
	/// CardPlayedVO.
	/// </summary>
	internal class PistiCardPlayedCommand : Command
	{
		[Inject]
		public string Command { get; set; }
		[Inject]
		public ISFSObject Data { get; set; }
		[Inject]
		public BaseEvent Event { get; set; }
		[Inject]
		public PistiCardPlayedSignal PistiCardPlayed { get; set; }

		public override void Execute()
		{
			if (this.Command != PistiExtensionCommands.PlayedCard) return;

			// The VO is built in full before dispatch, so listeners see every field of one message
			// together.
			PistiCardPlayed.Dispatch(new CardPlayedVO
			{
				Slot = Data.GetInt("sl"),
				Card = Data.GetInt("s"),
				NextSlot = Data.GetInt("ns"),
				Score = Data.GetInt("sc"),
				SweepCards = Data.GetBool("sw"),
				IsPisti = Data.GetBool("p"),
				LastWinner = Data.GetInt("lw")
			});
			// Fail marks the response as handled. If the bound commands run in sequence, that
			// stops the ones after this.
			Fail();
		}
	}
}
