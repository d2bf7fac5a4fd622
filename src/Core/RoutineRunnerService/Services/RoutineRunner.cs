using UnityEngine;

namespace Assets.Core.RoutineRunnerService.Services {
    /// <summary>
    /// Empty behaviour that hosts the coroutines started for objects that are not behaviours.
    /// </summary>
    internal class RoutineRunner : MonoBehaviour {
    }
}
