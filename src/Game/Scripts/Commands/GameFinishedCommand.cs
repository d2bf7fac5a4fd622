/*
 * Chooses which end-of-game view to open from the server's result data and hands the same data
 * object to it. A true "canak" flag or a score of exactly zero selects PotBrokenView and sets the
 * model to wait for the pot animation. Anything else opens GameFinishedView.
 */
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.Game.Scripts.IngameService.Models.Interfaces;
using Assets.Game.Scripts.Views;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using DG.Tweening;
using Sfs2X.Entities.Data;
using UnityEngine;

namespace Assets.Game.Scripts.Commands
{
	internal class GameFinishedCommand : Command
	{
		[Inject]
		public ISFSObject Data { get; set; }
		[Inject]
		public IViewManagerService ViewManagerService { get; set; }
		[Inject]
		public IIngameModel IngameModel { get; set; }

		public override void Execute()
		{			
			var canak = this.Data.ContainsKey("canak") && Data.GetBool("canak");
			// Checked only when the flag is absent or false. Canak false with score 0 still gives
			// true, while a missing score key gives false.
			if (!canak) canak = (this.Data.ContainsKey("score") && Data.GetInt("score") == 0);

			if (canak)
			{
				// CheckStartGameCommand reads this flag and holds back GameStartingSignal while it
				// is set.
				this.IngameModel.WaitForPotAnimation = true;
				this.ViewManagerService.Create<PotBrokenView>().Data = this.Data;
			}
			else
			{
				this.ViewManagerService.Create<GameFinishedView>().Data = this.Data;
			}
		}
	}
}
