/*
 * Signal carrying a RectTransform and a SmartFox room to listeners.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Entities;
using UnityEngine;

namespace Assets.Game.Scripts.Signals.API
{
    internal class PutInviteRequestDetailsSignal : Signal<RectTransform, Room>
    {
    }
}
