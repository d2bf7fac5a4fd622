/*
 * Error kinds naming a missing context view or mediation binder.
 */
namespace Assets.StrangeIoC.scripts.strange.extensions.context.api
{
    public enum ContextExceptionType
    {
        NO_CONTEXT_VIEW,
        NO_MEDIATION_BINDER
    }
}
