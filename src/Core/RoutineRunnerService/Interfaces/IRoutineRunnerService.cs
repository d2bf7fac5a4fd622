/*
 * Exposes Unity's coroutine start and stop calls as a service, matching the MonoBehaviour methods.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Core.RoutineRunnerService.Interfaces
{
    public interface IRoutineRunnerService
    {
        Coroutine StartCoroutine(IEnumerator method);
        void StopCoroutine(IEnumerator routine);
        void StopAllCoroutines();
    }
}
