/*
 * Signal carrying a RectTransform and an SFS object to listeners.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Game.Scripts.Signals.API
{
    internal class PutGameFinishedDetailsSignal : Signal<RectTransform, ISFSObject>
    {
    }
}
