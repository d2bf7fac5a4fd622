/*
 * Decides when the game-starting view appears after the server sends the start-game-timer
 * extension command. With no current game it only sets a flag on the model. Otherwise it
 * dispatches GameStartingSignal unless a pot animation is pending. It then shows the starting view
 * at once, or, while a GameFinishedView still exists, retains itself and waits for that view's
 * destruction before showing it. Fail() is called on every path that gets past the command check.
 */
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Core.ViewManagerService.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.Game.Scripts.IngameService.Models.Interfaces;
using Assets.Game.Scripts.Signals.API;
using Assets.Game.Scripts.SmartFoxService.Services;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;

namespace Assets.Game.Scripts.Commands
{
	internal class CheckStartGameCommand : Command
	{
		[Inject]
		public string Command { get; set; }
		[Inject]
		public ISFSObject Data { get; set; }
		[Inject]
		public BaseEvent Event { get; set; }
		[Inject]
		public IViewManagerService ViewManagerService { get; set; }
		[Inject]
		public IRoomService RoomService { get; set; }
		[Inject]
		public IIngameModel IngameModel { get; set; }
		[Inject]
		public GameStartingSignal GameStarting { get; set; }
		[Inject]
		public ViewDestroyedSignal ViewDestroyed { get; set; }

		public override void Execute()
		{
			if (this.Command != SmartFoxExtensionCommands.StartGameTimer) return;

			if (this.RoomService.CurrentGame == null)
			{
				// Records on the model that the starting view is still owed, since there is no
				// game to show it for yet.
				this.IngameModel.OpenGameStartingView = true;
				Fail();
				return;
			}

			if (!IngameModel.WaitForPotAnimation)
				GameStarting.Dispatch();

			// A null result means no GameFinishedView exists, so the starting view can be shown
			// straight away.
			if (ViewManagerService.Get<GameFinishedView>(false) == null)
			{
				ViewManagerService.Get<GameStartingView>(true);
				Fail();
				return;
			}

			// Retain keeps the command alive after Execute returns so OnViewDestroyed can still
			// run; the Release in that handler ends it.
			Retain();
			ViewDestroyed.AddListener(OnViewDestroyed);
			Fail();
		}

		private void OnViewDestroyed(MonoBehaviour view)
		{
			// ViewDestroyed fires for any view, so other types are skipped and the listener stays
			// attached; the exact type match means a subclass of GameFinishedView would not count.
			if (view.GetType() != typeof (GameFinishedView)) return;
			ViewDestroyed.RemoveListener(OnViewDestroyed);
			ViewManagerService.Get<GameStartingView>(true);
			Fail();
			Release();
		}
	}
}
