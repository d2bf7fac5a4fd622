/*
 * Runs after a connection attempt and only initializes the ad service. Execute ignores the
 * injected success flag, elapsed time and event, so it behaves the same after a failed attempt as
 * after a successful one.
 */
namespace Assets.Game.Scripts.Commands
{
    using Assets.Core.AdService.Services.Interfaces;
    using Assets.Game.Scripts.ConfigLoaderService.Services.Interfaces;
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.dispatcher.eventdispatcher.api;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
    using Facebook.Unity;
    using Sfs2X;
    using Sfs2X.Core;
    using UnityEngine;
    
    class SmartFoxConnectionResultCommand : Command
	{
		#region Properties

		[Inject]
		public bool Success { get; set; }
		[Inject]
		public float ElapsedTime { get; set; }
		[Inject]
		public BaseEvent Event { get; set; }
        [Inject]
        public IAdService AdService { get; set; }

		#endregion

		#region Exposed Functions

		public override void Execute()
		{
            // Init is called on every execution, so each connection result calls it again.
            AdService.Init();
        }

		#endregion
	}
}
