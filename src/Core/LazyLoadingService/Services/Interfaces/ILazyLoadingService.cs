/*
 * A lazy-loading service with Init, and elements told visible and firstTime flags.
 */
namespace Assets.Core.LazyLoadingService.Services.Interfaces
{
    internal interface ILazyLoadingService
    {
        void Init();
    }

    internal interface ILazyUIElement
    {
        void OnLazyUIElement(bool visible, bool firstTime);
    }
}
