/*
 * Registers the SmartFox networking layer in a StrangeIoC context through the three binders passed
 * to Configure. Signals become shared singletons, service interfaces map to singleton
 * implementations, signals are wired to commands, and SmartFoxView gets its mediator. Configure
 * has to run while the context is being mapped, before anything injects these types. It also
 * extends the command binding for LoginResultSignal, which GetBinding only looks up and does not
 * create, so that signal must already be bound to commands before this runs.
 */
using Assets.Game.Scripts.LoginService.Commands;
using Assets.Game.Scripts.LoginService.Signals;
using Assets.Game.Scripts.SmartFoxService.Commands;
using Assets.Game.Scripts.SmartFoxService.Services;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.Game.Scripts.SmartFoxService.Views;
using Assets.StrangeIoC.scripts.strange.extensions.command.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.api;

namespace Assets.Game.Scripts.SmartFoxService
{
    /// <summary>
    /// Static entry point that holds no state and only applies bindings to the binders it is given.
    /// </summary>
    internal class SmartFoxServiceConfig
    {
        /// <summary>
        /// Call order matters only where a binding is looked up: the login error guard and the
        /// LoginResultSignal extension both depend on what earlier configuration has already bound.
        /// </summary>
        public static void Configure(ICommandBinder commandBinder, IInjectionBinder injectionBinder, IMediationBinder mediationBinder)
        {
            // Signal
            injectionBinder.Bind<SmartFoxAdminMessageSignal>().ToSingleton().CrossContext();
            // Each signal is a cross-context singleton, so every context that injects it gets the
            // same instance, and a dispatch in one context reaches listeners added in another.
            injectionBinder.Bind<SmartFoxConnectionLostSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxConnectionResultSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxExtensionResponseSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxInvitationReplyErrorSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxInvitationReplySignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxInvitationSignal>().ToSingleton().CrossContext();
            
            // Bound only when no binding exists yet, so a binding for this signal made earlier in
            // the context is kept instead of being bound again here.
            if (injectionBinder.GetBinding<SmartFoxLoginErrorSignal>() == null)
            {
                injectionBinder.Bind<SmartFoxLoginErrorSignal>().ToSingleton().CrossContext();
            }
            
            injectionBinder.Bind<SmartFoxLoginResultSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxLogoutResultSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxPingPongSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxPrivateMessageSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxPublicMessageSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxRoomAddSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxRoomGroupSubscribeErrorSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxRoomGroupSubscribeSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxRoomGroupUnsubscribeErrorSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxRoomGroupUnsubscribeSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxRoomJoinErrorSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxRoomJoinSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxRoomRemoveSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxRoomVariablesUpdateSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxUserEnterRoomSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxUserExitRoomSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxUserVariablesUpdateSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxRoomsUpdatedSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxLeaderboardUpdatedSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxFriendsUpdatedSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<FortuneWheelTimeUpdatedSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SmartFoxJoinRoomStartedSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<UserBlockedSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<FriendRequestSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<PrivateMessageSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<VibrationReceivedSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<VIPStatusReceivedSignal>().ToSingleton().CrossContext();
            // Signal

            // Service
            injectionBinder.Bind<ISmartFoxService>().To<Service>().ToSingleton().CrossContext();
            // Services are singletons shared across contexts, so everything that injects an
            // interface such as IRoomService receives the same object and the state it holds.
            injectionBinder.Bind<IRoomService>().To<RoomService>().ToSingleton().CrossContext();
            injectionBinder.Bind<ILeaderboardService>().To<LeaderboardService>().ToSingleton().CrossContext();
            injectionBinder.Bind<IFriendsService>().To<FriendsService>().ToSingleton().CrossContext();
            injectionBinder.Bind<IFortuneWheelService>().To<FortuneWheelService>().ToSingleton().CrossContext();
            injectionBinder.Bind<IRewardedVideoSmartFoxService>().To<RewardedVideoSmartFoxService>().ToSingleton().CrossContext();
            injectionBinder.Bind<IChatService>().To<ChatService>().ToSingleton().CrossContext();
            injectionBinder.Bind<IUserProfileService>().To<UserProfileService>().ToSingleton().CrossContext();
            injectionBinder.Bind<IProfileAdminService>().To<ProfileAdminService>().ToSingleton().CrossContext();
            injectionBinder.Bind<IAdminService>().To<AdminService>().ToSingleton().CrossContext();
            // Service

            // Command
            commandBinder.GetBinding<LoginResultSignal>().To<LoginWithSmartFoxCommand>();
            // After a SmartFox login succeeds, these commands run in the listed order on each
            // dispatch. Without InSequence, a command that retains itself does not hold back the
            // ones after it.
            commandBinder.Bind<SmartFoxLoginResultSignal>()
                .To<TriggerSaveLoginCredentialsCommand>()
                .To<RequestRoomsCommand>()
                .To<RequestLeaderboardCommand>()
                .To<RequestFriendsCommand>()
                .To<RequestFortuneWheelCommand>()
                .To<RequestEmailCommand>();
            // Every extension response passes through all seven commands in this order. InSequence
            // makes each one wait until the previous command has finished, so a retained command
            // delays the rest and a failed one stops those after it.
            commandBinder.Bind<SmartFoxExtensionResponseSignal>()
                .InSequence()
                .To<FriendRequestReceivedCommand>()
                .To<SetUserSettingsCommand>()
                .To<ParseRoomsCommand>()
                .To<ParseLeaderboardCommand>()
                .To<ParseFriendsCommand>()
                .To<ParseEmailCommand>()
                .To<VibrationReceivedCommand>();

            // Private messages from the SmartFox client are handled by a single command.
            commandBinder.Bind<SmartFoxPrivateMessageSignal>()
                .To<SmartFoxPrivateMessageCommand>();
            // Command
            
            // Mediation
            mediationBinder.Bind<SmartFoxView>().To<SmartFoxViewMediator>();
            // Mediation
        }
    }
}
