/*
 * Signal carrying the per-turn array of seat-to-score dictionaries, dispatched by ScoreboardModel
 * on each change.
 */
using System.Collections.Generic;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Game.Scripts.IngameService.Signals
{
	class ScoreboardUpdatedSignal : Signal<Dictionary<int, int>[]> { }
}
