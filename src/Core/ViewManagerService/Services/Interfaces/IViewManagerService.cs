/*
 * Manages UI view MonoBehaviours under a root RectTransform, set by SetRoot and read by GetRoot:
 * views are created, checked, fetched, enabled, disabled, locked, kept on top, taken off a list
 * and destroyed. Almost every call has a generic form constrained to MonoBehaviour and a Type
 * form, and the create and lookup calls also take an optional folder string beside the BasePath
 * property.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Core.ViewManagerService.Services.Interfaces
{
    public interface IViewManagerService
    {
        string BasePath { get; set; }
        RectTransform GetRoot();
        void SetRoot(RectTransform canvas);
        T Create<T>(string folder = null) where T : MonoBehaviour;
        MonoBehaviour Create(Type type, string folder = null);
        bool Has<T>(string folder = null) where T : MonoBehaviour;
        bool Has(Type type, string folder = null);
        T GetOnly<T>(string folder = null) where T : MonoBehaviour;
        MonoBehaviour GetOnly(Type type, string folder = null);
        /// <summary>
        /// Get adds a createIfNotExists flag, true by default, that GetOnly lacks.
        /// </summary>
        T Get<T>(bool createIfNotExists = true, string folder = null) where T : MonoBehaviour;
        MonoBehaviour Get(Type type, bool createIfNotExists = true, string folder = null);
        bool Destroy<T>() where T : MonoBehaviour;
        bool Destroy(Type type);
        bool Destroy(MonoBehaviour view);
        /// <summary>
        /// DestroyAll spares one exception or a list, given as types or view instances.
        /// </summary>
        void DestroyAll(Type exception = null);
        void DestroyAll(List<Type> exceptionList);
        void DestroyAll(MonoBehaviour exception);
        void DestroyAll(List<MonoBehaviour> exceptionList);
        void SetAlwaysOnTop<T>(bool status = true) where T : MonoBehaviour;
        void SetAlwaysOnTop(Type type, bool status = true);
        void Lock<T>() where T : MonoBehaviour;
        void Lock(Type type);
        void Unlock<T>() where T : MonoBehaviour;
        void Unlock(Type type);
        bool Enable<T>() where T : MonoBehaviour;
        bool Enable(Type type);
        bool Enable(MonoBehaviour view);
        bool Disable<T>() where T : MonoBehaviour;
        bool Disable(Type type);
        bool Disable(MonoBehaviour view);
        void RemoveFromList<T>() where T : MonoBehaviour;
        void RemoveFromList(Type type);
        void RemoveFromList(MonoBehaviour view);
    }
}
