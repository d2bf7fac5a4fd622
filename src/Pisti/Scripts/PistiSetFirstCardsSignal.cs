/*
 * A StrangeIoC signal whose listeners each receive one GameDetailsVO per dispatch.
 */
using Assets.Pisti.Scripts.Models.VOs;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using JetBrains.Annotations;

namespace Assets.Pisti.Scripts
{
    internal class PistiSetFirstCardsSignal : Signal<GameDetailsVO> {}
}
