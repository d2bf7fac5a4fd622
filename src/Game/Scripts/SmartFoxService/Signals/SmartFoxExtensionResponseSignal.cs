/*
 * Signal carrying a command name, its parameters and the BaseEvent; UserProfileService switches on
 * the command string.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class SmartFoxExtensionResponseSignal : Signal<string, ISFSObject, BaseEvent>
    {
        public SmartFoxExtensionResponseSignal()
            : base()
        {
        }
    }
}
