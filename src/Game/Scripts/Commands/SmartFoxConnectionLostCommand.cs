/*
 * Handles a lost server connection. Every managed view is destroyed, and after a short coroutine
 * delay the splash view is shown. The command stays retained across the coroutine and is released
 * once the splash view is requested.
 */
namespace Assets.Game.Scripts.Commands
{
    using Assets.Core.RoutineRunnerService.Interfaces;
    using Assets.Game.Scripts.Signals;
    using Assets.Game.Scripts.SmartFoxService.Commands;
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Assets.Game.Scripts.Views;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.dispatcher.eventdispatcher.api;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
    using System.Collections;
    using UnityEngine;
    using DG.Tweening;
    using Assets.Core.ViewManagerService.Services.Interfaces;

    class SmartFoxConnectionLostCommand : Command
	{
		#region Properties

		[Inject]
		public string Reason { get; set; }
		[Inject]
        public IViewManagerService ViewManagerService { get; set; }
		[Inject]
		public IRoutineRunnerService RoutineRunnerService { get; set; }

		#endregion

		#region Exposed Functions

		public override void Execute()
		{
			Retain();
            ViewManagerService.DestroyAll();
			// The coroutine runs on the routine runner because a command is not a MonoBehaviour
			// and cannot start one itself.
			RoutineRunnerService.StartCoroutine(StartSplash());
		}

		#endregion

		#region Util Functions

		IEnumerator StartSplash()
		{
			// The coroutine waits for the end of the current frame and then 0.1 s more. This way
			// the destruction of the views above has taken effect before the splash view is
			// created.
			yield return new WaitForEndOfFrame();
			yield return new WaitForSeconds(0.1F);
            ViewManagerService.Get<SplashView>();
            Release();
		}

		#endregion
	}
}
