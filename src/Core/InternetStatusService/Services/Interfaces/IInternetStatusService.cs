/*
 * Connectivity service with init and kill calls, a settable Status, and a Check that resolves an
 * InternetStatus promise.
 */
using Assets.Core.InternetStatusService.Services.Enums;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;

namespace Assets.Core.InternetStatusService.Services.Interfaces
{
    internal interface IInternetStatusService
    {
        InternetStatus Status { get; }
        void InitService();
        void KillService();
        IPromise<InternetStatus> Check();
        void SetStatus(InternetStatus status);
    }
}
