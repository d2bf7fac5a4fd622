/*
 * Command binder support: exception kinds, the command pool key, and a binder exposing per-type
 * pools with a pooling switch.
 */
using Assets.StrangeIoC.scripts.strange.extensions.pool.impl;

namespace Assets.StrangeIoC.scripts.strange.extensions.command.api
{
    public enum CommandExceptionType
    {
        NULL_BINDING,
        BAD_CONSTRUCTOR
    }

    public enum CommandKeys
    {
        COMMAND_POOL
    }

    public interface IPooledCommandBinder
    {
        Pool<T> GetPool<T>();

        bool usePooling
        {
            set;
            get;
        }
    }
}
