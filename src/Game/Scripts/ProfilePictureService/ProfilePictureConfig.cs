/*
 * Registers the profile picture service as one singleton shared across contexts, so all callers
 * share its image cache and its single download queue.
 */
using Assets.Game.Scripts.ProfilePictureService.Services;
using Assets.Game.Scripts.ProfilePictureService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.api;

namespace Assets.Game.Scripts.ProfilePictureService
{
    internal class ProfilePictureConfig
    {
        public static void Configure(ICommandBinder commandBinder, IInjectionBinder injectionBinder, IMediationBinder mediationBinder)
        {
            injectionBinder.Bind<IProfilePictureService>().To<Service>().ToSingleton().CrossContext();
        }
    }
}
