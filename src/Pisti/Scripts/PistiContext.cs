/*
 * Wires the Pisti game into the injection context: mapBindings registers shared singletons, maps
 * signals to the commands they trigger, and pairs view types with mediators. Bindings from the
 * routine-runner and view-manager configs are added alongside. The startup signal runs
 * InitCommand, while each server extension response passes through a fixed chain of commands.
 */
using Assets.StrangeIoC.scripts.strange.extensions.context.api;
using Assets.Core;
using Assets.Core.ViewManagerService;
using Assets.Core.RoutineRunnerService;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.Signals.API;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.Pisti.Scripts.Commands;
using Assets.Pisti.Scripts.Models;
using Assets.Pisti.Scripts.Views;
using Assets.Pisti.Scripts.Models.Interfaces;
using Assets.Core.Signals;
using Assets.Pisti.Scripts.WebGL;

namespace Assets.Pisti.Scripts
{
	class PistiContext : SignalContext
	{

		public PistiContext (UnityEngine.MonoBehaviour view) : base (view)
		{
		}
		
		public PistiContext (UnityEngine.MonoBehaviour view, ContextStartupFlags flags) : base (view, flags)
		{
		}
		
		protected override void mapBindings()
		{
			// Runs first so the base context's bindings exist before these are added; GetBinding
			// below looks up the existing start-signal binding instead of creating a new one.
			base.mapBindings();
		RoutineRunnerServiceConfig.Configure (commandBinder, injectionBinder, mediationBinder);
		ViewManagerConfig.Configure (commandBinder, injectionBinder, mediationBinder);
		// ToSingleton means every injection point receives the same instance, so the model and
		// these signals are shared by all commands and mediators.
		injectionBinder.Bind<ViewResizedForWebGLSignal> ().ToSingleton();
		injectionBinder.Bind <IPistiModel>().To<PistiModel>().ToSingleton();

		injectionBinder.Bind<PistiCardPlayedSignal>().ToSingleton();
		injectionBinder.Bind<PistiSetFirstCardsSignal>().ToSingleton();
		
		commandBinder.GetBinding <ContextStartedSignal> ().To<InitCommand>();

		commandBinder.Bind<SmartFoxConnectionLostSignal> ().To<SmartFoxConnectionLostCommand>();

		commandBinder.Bind<RequestCreateGameSignal> ().To<RequestCreateGameCommand>();
		commandBinder.Bind<InitGameSignal> ().To<InitGameCommand>();

		commandBinder.Bind<ShowGameSettingsViewSignal> ().To<ShowGameSettingsCommand>();
		commandBinder.Bind<ScoreboardPrepareSignal> ().To<ScoreboardPrepareCommand>();
		commandBinder.Bind<PutInviteRequestDetailsSignal> ().To<PutInviteRequestDetailsCommand>();
		commandBinder.Bind<PutGameFinishedDetailsSignal> ().To<PutGameFinishedDetailsCommand>();

		// InSequence runs the four commands one after another in the listed order for each
		// response, so the game-start check comes before card handling and the scoreboard command
		// runs last.
		commandBinder.Bind<SmartFoxExtensionResponseSignal>().
            	InSequence().
                To<CheckGameStartCommand>().
                To<PistiSetFirstCardsCommand>().
                To<PistiCardPlayedCommand>().
				To<PistiScoreboardReceivedCommand>();

		// Each view type below is paired with the mediator that the mediation binder attaches to
		// it.
		mediationBinder.Bind <CreateGameView>().To<CreateGameViewMediator>();
		mediationBinder.Bind <IngameView>().To<IngameViewMediator>();
		mediationBinder.Bind <GameSettingsView>().To<GameSettingsViewMediator>();
		mediationBinder.Bind <InviteRequestDetailsView>().To<InviteRequestDetailsViewMediator>();
		mediationBinder.Bind <WaitingView>().To<WaitingViewMediator>();
		mediationBinder.Bind <GameFinishedDetailsView>().To<GameFinishedDetailsViewMediator>();
		mediationBinder.Bind <HiddenCardsView>().To<HiddenCardsViewMediator>();
		mediationBinder.Bind <PistiWebGLContainerView>().To<PistiWebGLContainerViewMediator>();
		}
	}
}
