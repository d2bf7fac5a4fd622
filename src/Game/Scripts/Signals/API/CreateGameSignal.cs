/*
 * Signal carrying a string and an SFS object to its listeners.
 */
using Sfs2X.Entities.Data;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Game.Scripts.Signals.API
{
    internal class CreateGameSignal : Signal<string, ISFSObject>
    {
    }
}
