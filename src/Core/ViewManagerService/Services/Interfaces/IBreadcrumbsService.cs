/*
 * History of view MonoBehaviours: Add puts one in, Pop and Remove take one out, GetFirst and
 * GetLast read the ends, and Reset clears it.
 */
using UnityEngine;

namespace Assets.Core.ViewManagerService.Services.Interfaces
{
    public interface IBreadcrumbsService
    {
        int Length { get; }
        MonoBehaviour[] GetList();
        void Add(MonoBehaviour view);
        MonoBehaviour Pop(MonoBehaviour target = null);
        bool Remove(MonoBehaviour view);
        void Reset();
        MonoBehaviour GetFirst();
        MonoBehaviour GetLast();
        string ToString();
    }
}
