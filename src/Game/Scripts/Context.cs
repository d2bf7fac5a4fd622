/*
 * Builds the game's dependency-injection graph for a StrangeIoC signal context when the framework
 * calls mapBindings. The base bindings come first, then each service's Configure method, then
 * shared signal singletons, signal-to-command mappings, and view-to-mediator pairs. Signals bound
 * as cross-context singletons become the same instances in every context that shares this one's
 * cross-context binder. Views can then dispatch these signals, and bound commands react in this
 * context. Some command mappings use GetBinding to add to bindings made earlier, so the order of
 * these steps matters.
 */
using Assets.Core;
using Assets.Core.AnalyticsService;
using Assets.Core.InternetStatusService;
using Assets.Core.InternetStatusService.Signals;
using Assets.Core.AudioService;
using Assets.Core.LazyLoadingService;
using Assets.Core.LocalizationService;
using Assets.Core.PersistenceService;
using Assets.Core.RoutineRunnerService;
using Assets.Core.ViewManagerService;
using Assets.Game.Scripts.Commands;
using Assets.Game.Scripts.ConfigLoaderService;
using Assets.Game.Scripts.IngameService;
using Assets.Game.Scripts.LoginService;
using Assets.Game.Scripts.ProfilePictureService;
using Assets.Game.Scripts.ReportService;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.Core.ViewManagerService.Signals;
using Assets.Core.Signals;
using Assets.Game.Scripts.Views;
using Assets.Game.Scripts.Views.FortuneWheelViews;
using Assets.Game.Scripts.Views.FriendsViews;
using Assets.Game.Scripts.Views.HomeViews;
using Assets.Game.Scripts.Views.IngameViews;
using Assets.Game.Scripts.Views.LeaderboardViews;
using Assets.Game.Scripts.Views.PrivateChatViews;
using Assets.Game.Scripts.Views.ProfileViews;
using Assets.Game.Scripts.Views.RewardedVideoViews;
using Assets.Game.Scripts.Views.RoomViews;
using Assets.Game.Scripts.Views.AdminViews;
using Assets.Core.AdService;
using Assets.Game.Scripts.Signals.API;
using Assets.Game.Scripts.WebGL;
using Assets.Game.Scripts.WebGL.BottomViews;
using UnityEngine;

namespace Assets.Game.Scripts
{
    /// <summary>
    /// Root context for the game scene; everything it does lives in its binding map, and its
    /// constructors only forward to the base.
    /// </summary>
    internal class Context : SignalContext
    {
        /// <summary>
        /// Passes the owning MonoBehaviour to the base, which uses it as the context's view and
        /// starts it with the framework's default startup flags.
        /// </summary>
        public Context(MonoBehaviour view)
            : base(view)
        {
        }

        /// <summary>
        /// Same as the single-argument constructor, but the caller picks the startup flags, for
        /// example to delay launching until it chooses to.
        /// </summary>
        public Context(MonoBehaviour view, StrangeIoC.scripts.strange.extensions.context.api.ContextStartupFlags flags)
            : base(view, flags)
        {
        }

        /// <summary>
        /// Invoked by the framework during startup, before ContextStartedSignal fires, so every
        /// binding here exists by the time InitCommand runs.
        /// </summary>
        protected override void mapBindings()
        {
            // Must run first: the GetBinding<ContextStartedSignal> call further down extends a
            // binding that the base creates.
            base.mapBindings();

            // Services Config -----------------------------------------------
            InternetStatusConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            // Each Configure call receives the same three binders and may add any kind of binding.
            // These calls run before the GetBinding calls below, which add commands to signals
            // bound here rather than creating those bindings.
            LocalizationConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            PersistenceServiceConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            RoutineRunnerServiceConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            ViewManagerConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            AdConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            LoginConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            ConfigLoaderConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            SmartFoxServiceConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            ProfilePictureConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            ReportConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            IngameServiceConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            AudioServiceConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            AnalyticsConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            LazyLoadingConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            
            // Signal Binding ------------------------------------------------
            injectionBinder.Bind<DestroyAlertViewWithIdSignal>().ToSingleton().CrossContext();
            // Bound cross-context, so alerts raised from another context reach the same instance,
            // which also triggers ShowAlertCommand below.
            injectionBinder.Bind<ShowAlertSignal>().ToSingleton().CrossContext();
            // Bindings without CrossContext stay local to this context; other contexts cannot
            // inject these chat and panel signals.
            injectionBinder.Bind<CloseUsersChatPanelSignal>().ToSingleton();
            injectionBinder.Bind<SwitchToUsersChatPanelSignal>().ToSingleton();
            injectionBinder.Bind<CloseIngameChatPanelSignal>().ToSingleton();
            injectionBinder.Bind<OpenIngameChatPanelSignal>().ToSingleton();
            injectionBinder.Bind<RoomSubscribeFailedSignal>().ToSingleton();
            injectionBinder.Bind<SystemMessageToChatSignal>().ToSingleton();
            // Shared across contexts, unlike ViewResizedForWebGLSignal on the next line, which
            // only this context can inject.
            injectionBinder.Bind<ContainerResizeHeightSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<ViewResizedForWebGLSignal>().ToSingleton();

            // Mapping Commands ----------------------------------------------
            commandBinder.GetBinding<ContextStartedSignal>().To<InitCommand>().Once();
            // Runs each time the internet status service reports a change; no Once, so the binding
            // stays for the context's lifetime.
            commandBinder.Bind<InternetStatusChangedSignal>().To<InternetStatusChangedCommand>();

            // InSequence runs the three join commands one after another, each waiting for the
            // previous to finish, and a command that fails stops the rest.
            commandBinder.Bind<SmartFoxRoomJoinSignal>().InSequence().To<SmartFoxJoinAndPlayCommand>().To<SmartFoxJoinedGameCommand>().To<SmartFoxJoinedRoomCommand>();
            // Error counterpart of the join sequence above, kept as a separate single-command
            // binding.
            commandBinder.Bind<SmartFoxRoomJoinErrorSignal>().To<SmartFoxRoomJoinErrorCommand>();
            commandBinder.Bind<ShowAlertSignal>().To<ShowAlertCommand>();

            commandBinder.Bind<DisconnectSignal>().To<DisconnectCommand>();
            // Connection outcome and connection loss are handled by separate commands, so each
            // runs only for its own signal.
            commandBinder.Bind<SmartFoxConnectionResultSignal>().To<SmartFoxConnectionResultCommand>();
            commandBinder.Bind<SmartFoxConnectionLostSignal>().To<SmartFoxConnectionLostCommand>();

            // Subscribe and unsubscribe for room groups are mirror bindings; a change to one
            // usually needs the same change in the other.
            commandBinder.Bind<SmartFoxRoomGroupSubscribeSignal>().To<SmartFoxRoomGroupSubscribeCommand>();
            commandBinder.Bind<SmartFoxRoomGroupUnsubscribeSignal>().To<SmartFoxRoomGroupUnsubscribeCommand>();

            commandBinder.Bind<FriendRequestSignal>().To<FriendRequestCommand>();
            commandBinder.Bind<SmartFoxUserExitRoomSignal>().To<UserExitRoomCommand>();
            commandBinder.Bind<PlayNowSignal>().To<PlayNowCommand>();
            commandBinder.Bind<SmartFoxInvitationSignal>().To<InvitationReceivedCommand>();
            commandBinder.Bind<SmartFoxJoinRoomStartedSignal>().To<JoinRoomStartedCommand>();
            // Adds CheckPurchasedItemsCommand to the login-result binding made earlier, so a
            // successful or failed login also triggers the purchase check.
            commandBinder.GetBinding<SmartFoxLoginResultSignal>().To<CheckPurchasedItemsCommand>();
            // Every extension response runs all seven check commands in the listed order. The
            // binding is not InSequence, so a command that holds execution open does not delay the
            // next one.
            commandBinder.GetBinding<SmartFoxExtensionResponseSignal>().To<CheckSystemMessageCommand>().To<CheckPrivilegeIdUpdateCommand>().To<CheckRoomSubscribeFailedCommand>().To<CheckPauseGameCommand>().To<CheckStartGameCommand>().To<CheckGameFinishedCommand>().To<CheckKickUserCommand>();
            commandBinder.Bind<ShowChatResultMessageSignal>().To<ShowChatResultMessageCommand>();

            // Each breadcrumb change runs ControlBackgroundShadowCommand.
            commandBinder.Bind<BreadcrumbsUpdatedSignal>().To<ControlBackgroundShadowCommand>();
            // The browser build scales each new view for the page.
            if (Application.platform == RuntimePlatform.WebGLPlayer)
                commandBinder.Bind<ViewCreatedSignal>().To<ResizeViewForWebGLCommand>();


            // MediationBinding ----------------------------------------------

            // Loading View
            mediationBinder.Bind<LoadingView>().To<LoadingViewMediator>();
            // When a view of the bound type is added to the scene, the mediation binder creates
            // its mediator and injects it; each view instance gets its own mediator.
            mediationBinder.Bind<AlertView>().To<AlertViewMediator>();

            mediationBinder.Bind<SplashView>().To<SplashViewMediator>();
            mediationBinder.Bind<LoginView>().To<LoginViewMediator>();
            mediationBinder.Bind<GalberelLoginView>().To<GalberelLoginViewMediator>();
            mediationBinder.Bind<HomeView>().To<HomeViewMediator>();
            // List and item views such as this get a separate mediator per spawned item, so
            // per-row state belongs in the mediator, not a shared model.
            mediationBinder.Bind<LobbyItemView>().To<LobbyItemViewMediator>();
            mediationBinder.Bind<RoomView>().To<RoomViewMediator>();
            mediationBinder.Bind<RoomListItemView>().To<RoomListItemViewMediator>();
            mediationBinder.Bind<RoomSeatView>().To<RoomSeatViewMediator>();
            mediationBinder.Bind<RoomUserListView>().To<RoomUserListViewMediator>();
            mediationBinder.Bind<RoomUserListItemView>().To<RoomUserListItemViewMediator>();
            mediationBinder.Bind<SettingsView>().To<SettingsViewMediator>();
            mediationBinder.Bind<LeaderboardView>().To<LeaderboardViewMediator>();
            mediationBinder.Bind<LeaderboardListItemView>().To<LeaderboardListItemViewMediator>();
            mediationBinder.Bind<FortuneWheelView>().To<FortuneWheelViewMediator>();
            mediationBinder.Bind<FortuneWheelButtonView>().To<FortuneWheelButtonViewMediator>();
            mediationBinder.Bind<RewardedVideoView>().To<RewardedVideoViewMediator>();
            mediationBinder.Bind<RewardedVideoButtonView>().To<RewardedVideoButtonViewMediator>();
            mediationBinder.Bind<FriendsView>().To<FriendsViewMediator>();
            mediationBinder.Bind<FriendsListItemView>().To<FriendsListItemViewMediator>();
            mediationBinder.Bind<ReportView>().To<ReportViewMediator>();
            mediationBinder.Bind<ProfileView>().To<ProfileViewMediator>();
            // The admin panel inside the profile has its own mediator, separate from
            // ProfileViewMediator.
            mediationBinder.Bind<ProfileAdminPanelView>().To<ProfileAdminPanelViewMediator>();
            mediationBinder.Bind<PrivateChatButtonView>().To<PrivateChatButtonViewMediator>();
            mediationBinder.Bind<PrivateChatUserItemView>().To<PrivateChatUserItemViewMediator>();
            mediationBinder.Bind<PrivateChatView>().To<PrivateChatViewMediator>();
            mediationBinder.Bind<PurchaseView>().To<PurchaseViewMediator>();
            mediationBinder.Bind<IngameView>().To<IngameViewMediator>();
            mediationBinder.Bind<IngamePlayerView>().To<IngamePlayerViewMediator>();
            mediationBinder.Bind<IngameChatPanelView>().To<IngameChatPanelViewMediator>();
            mediationBinder.Bind<IngameChatUserItemView>().To<IngameChatUserItemViewMediator>();
            mediationBinder.Bind<InviteView>().To<InviteViewMediator>();
            mediationBinder.Bind<InviteRequestView>().To<InviteRequestViewMediator>();
            mediationBinder.Bind<BreakView>().To<BreakViewMediator>();
            mediationBinder.Bind<GameStartingView>().To<GameStartingViewMediator>();
            mediationBinder.Bind<PotBrokenView>().To<PotBrokenViewMediator>();
            mediationBinder.Bind<GameFinishedView>().To<GameFinishedViewMediator>();
            mediationBinder.Bind<ScoreboardView>().To<ScoreboardViewMediator>();
            mediationBinder.Bind<HowToView>().To<HowToViewMediator>();

            // The admin screens are bound alike; each sub-view gets its own mediator, not one
            // shared with AdminView.
            mediationBinder.Bind<AdminView>().To<AdminViewMediator>();
            mediationBinder.Bind<AdminBanView>().To<AdminBanViewMediator>();
            mediationBinder.Bind<AdminIPBanView>().To<AdminIPBanViewMediator>();
            mediationBinder.Bind<AdminMarqueeView>().To<AdminMarqueeViewMediator>();
            mediationBinder.Bind<AdminPrivilegeView>().To<AdminPrivilegeViewMediator>();
            mediationBinder.Bind<AdminRoomView>().To<AdminRoomViewMediator>();
            mediationBinder.Bind<AdminUserView>().To<AdminUserViewMediator>();

            // Bound like any other view; it needs no matching command binding here.
            mediationBinder.Bind<PlayWithBotsView>().To<PlayWithBotsViewMediator>();

            mediationBinder.Bind<RadioView>().To<RadioViewMediator>();

            // The WebGL views are bound on every platform, unlike the resize command above, which
            // only the WebGL player registers.
            mediationBinder.Bind<WebGLContainerView>().To<WebGLContainerViewMediator>();
            mediationBinder.Bind<WebGLBottomView>().To<WebGLBottomViewMediator>();
            mediationBinder.Bind<WebGLBottomListItemView>().To<WebGLBottomListItemViewMediator>();
            mediationBinder.Bind<WebGLGameChatView>().To<WebGLGameChatViewMediator>();
            mediationBinder.Bind<WebGLIngameRoomChatView>().To<WebGLIngameRoomChatViewMediator>();

            // Bind Signals
            injectionBinder.Bind<RequestCreateGameSignal>().ToSingleton().CrossContext();
            // These game-flow signals are cross-context singletons, so every context that shares
            // this one's cross-context binder injects the same instance.
            injectionBinder.Bind<DestroyCreateGameSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<CreateGameSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<DestroyGameSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<InitGameSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<ShowGameSettingsViewSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<DestroyGameSettingsViewSignal>().ToSingleton().CrossContext();
            // Prepare, ready and failed form a trio for the scoreboard; only the ready signal is
            // mapped to a command, below.
            injectionBinder.Bind<ScoreboardPrepareSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<ScoreboardReadySignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<ScoreboardFailedSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<PutInviteRequestDetailsSignal>().ToSingleton().CrossContext();
            // Starting, started, pause, finished and idle are all shared here; of these, only
            // GameFinishedSignal has a command in this context.
            injectionBinder.Bind<GameStartingSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<GameStartedSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<PauseGameSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<GameFinishedReadySignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<GameFinishedSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<GameIdleSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<PutGameFinishedDetailsSignal>().ToSingleton().CrossContext();
            // These in-game slot and auto-play signals are only bound for injection here; no
            // command reacts to them in this context.
            injectionBinder.Bind<IngameActiveSlotChangedSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<IngameAutoPlaySignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<IngameCleanAutoPlayCountSignal>().ToSingleton().CrossContext();

            // Commands for signals
            commandBinder.Bind<CreateGameSignal>().To<CreateGameCommand>();
            // Each dispatch of the cross-context ScoreboardReadySignal runs ShowScoreboardCommand
            // in this context.
            commandBinder.Bind<ScoreboardReadySignal>().To<ShowScoreboardCommand>();
            // A dispatch of GameFinishedSignal, from this context or from one that shares it, runs
            // GameFinishedCommand here.
            commandBinder.Bind<GameFinishedSignal>().To<GameFinishedCommand>();
        }
    }
}
