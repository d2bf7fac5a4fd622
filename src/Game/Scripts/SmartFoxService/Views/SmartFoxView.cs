/*
 * Empty StrangeIoC view that gives SmartFoxViewMediator an object to attach to.
 */
namespace Assets.Game.Scripts.SmartFoxService.Views
{
    internal class SmartFoxView : Assets.StrangeIoC.scripts.strange.extensions.mediation.impl.View
    {
    }
}
