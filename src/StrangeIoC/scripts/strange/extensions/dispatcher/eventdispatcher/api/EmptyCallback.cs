/*
 * Listener signature with no arguments, matching EventCallbackType.NO_ARGUMENTS.
 */
namespace Assets.StrangeIoC.scripts.strange.extensions.dispatcher.eventdispatcher.api
{
    public delegate void EmptyCallback();
}
