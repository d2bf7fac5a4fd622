/*
 * Creates an alert view through the view manager and hands it the injected alert data. When the
 * data carries an Id, the view's GameObject is renamed to include that Id.
 */
namespace Assets.Game.Scripts.Commands
{
    using Assets.Game.Scripts.Signals;
    using Assets.Game.Scripts.Views;
    using Assets.Game.Scripts.Views.AlertViews;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
    using Facebook.Unity;
    using Assets.Core.ViewManagerService.Services.Interfaces;

    class ShowAlertCommand : Command
	{
		#region Properties

		[Inject]
		public AlertVO VO { get; set; }
		[Inject]
		public IViewManagerService ViewManagerService { get; set; }
		
		#endregion

		#region Exposed Functions

		public override void Execute()
		{
            AlertView view = ViewManagerService.Create<AlertView>();
			view.VO = VO;
            // For example, Id "x" gives the name "AlertView(x)". A null or empty Id leaves the
            // object's existing name.
            if (!string.IsNullOrEmpty(VO.Id))
            { view.gameObject.name = "AlertView(" + VO.Id + ")"; }
        }

		#endregion
	}
}
