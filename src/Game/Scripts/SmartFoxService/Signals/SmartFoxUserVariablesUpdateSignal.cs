/*
 * Signal passing a User, an array of strings and the BaseEvent to each listener.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Core;
using Sfs2X.Entities;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class SmartFoxUserVariablesUpdateSignal : Signal<User, string[], BaseEvent>
    {
        public SmartFoxUserVariablesUpdateSignal()
            : base()
        {
        }
    }
}
