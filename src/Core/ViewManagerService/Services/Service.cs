/*
 * Creates, tracks and toggles UI view prefabs under one root RectTransform. Create loads a prefab
 * from Resources under Views/, instantiates it, registers the component in a per-type list and
 * parents it to the root. Get reuses the first registered view of a type, or creates one, and
 * brings it to the front. Locked types are only disabled by the Destroy methods, never destroyed.
 * Always-on-top types are moved back to the last sibling after each create and after each enable
 * that activates a view. State changes are announced through the injected view signals. Nothing
 * can be created until SetRoot has supplied a root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.context.api;
using Assets.Core.ViewManagerService.Signals;
using Assets.Core.ViewManagerService.Services.Interfaces;

namespace Assets.Core.ViewManagerService.Services {
    public class Service : IViewManagerService {

        [Inject]
        public ViewCreatedSignal ViewCreated {get; set;}
        
        [Inject]
        public ViewDestroyedSignal ViewDestroyed {get; set;}
        
        [Inject]
        public ViewDisabledSignal ViewDisabled {get; set;}
        
        [Inject]
        public ViewEnabledSignal ViewEnabled {get; set;}
        
        [Inject]
        public ViewRootChangedSignal ViewRootChanged {get; set;}
        
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject ContextView {get; set;}

        /// <summary>
        /// Used as the Resources subfolder whenever no folder argument is given.
        /// </summary>
        public string BasePath {get; set;}

        /// <summary>
        /// Parent for every new instance; while it is null, Create returns null.
        /// </summary>
        private RectTransform _root;
        /// <summary>
        /// Destroying views removes them from these lists but leaves the type keys in place, so a
        /// list may be empty.
        /// </summary>
        private Dictionary<Type, List<MonoBehaviour>> _views = new Dictionary<Type, List<MonoBehaviour>>();
        private List<Type> _locked = new List<Type>();
        /// <summary>
        /// Order matters: UpdateAlwaysOnTopViews walks this list from start to end, so later types
        /// end up above earlier ones.
        /// </summary>
        private List<Type> _alwaysOnTop = new List<Type>();

        public Service() {}

        public RectTransform GetRoot() {
            return _root;
        }

        public void SetRoot(RectTransform root) {
            // Setting the same root again dispatches nothing.
            if (_root == root) {
                return;
            }

            _root = root;
            ViewRootChanged.Dispatch(_root);
        }

        public T Create<T>(string folder = null) where T : MonoBehaviour {
            return (T) Create(typeof(T), folder);
        }

        public MonoBehaviour Create(Type type, string folder = null) {
            if (GetRoot() == null) {
                return null;
            }

            // For example, type ShopView with folder "Popups" loads "Views/Popups/ShopView". With
            // no folder and BasePath "Main" it loads "Views/Main/ShopView", and with neither it
            // loads "Views/ShopView".
            string folderPath = !string.IsNullOrEmpty(folder) ? folder + "/" : string.Empty;

            if (string.IsNullOrEmpty(folderPath)) {
                folderPath = !string.IsNullOrEmpty(BasePath) ? BasePath + "/" : string.Empty;
            }

            GameObject asset = Resources.Load<GameObject>("Views/" + folderPath + type.Name);

            if (asset == null) {
                return null;
            }

            GameObject instance = GameObject.Instantiate(asset);
            // Replaces the name Unity gives clones, which ends in "(Clone)", with the plain type
            // name.
            instance.name = type.Name;

            var component = instance.GetComponent(type);
            
            // If the prefab lacks the requested component, the instance is destroyed at once and
            // nothing is registered or signalled.
            if (component == null) {
                GameObject.DestroyImmediate(instance);
                return null;
            }

            if (!_views.ContainsKey(type)) {
                _views.Add(type, new List<MonoBehaviour>());
            }

            _views[type].Add((MonoBehaviour) component);
            // Passing false keeps the prefab's local layout relative to the root rather than its
            // world position.
            instance.transform.SetParent(GetRoot().transform, false);

            UpdateAlwaysOnTopViews();

            // Listeners see ViewCreated and then ViewEnabled for each new view.
            ViewCreated.Dispatch((MonoBehaviour) component);
            ViewEnabled.Dispatch((MonoBehaviour) component);

            return (MonoBehaviour) component;
        }
        
        public bool Has<T>(string folder = null) where T : MonoBehaviour {
            return Has(typeof(T), folder);
        }

        public bool Has(Type type, string folder = null) {
            // The folder argument plays no part; a type counts only if at least one view is
            // registered for it.
            return _views.ContainsKey(type) && _views[type].Count > 0;
        }

        public T GetOnly<T>(string folder = null) where T : MonoBehaviour {
            return (T) GetOnly(typeof(T), folder);
        }

        public MonoBehaviour GetOnly(Type type, string folder = null) {
            return Has(type) ? _views[type][0] : null;
        }

        public T Get<T>(bool createIfNotExists = true, string folder = null) where T : MonoBehaviour {
            return (T) Get(typeof(T), createIfNotExists, folder);
        }

        public MonoBehaviour Get(Type type, bool createIfNotExists = true, string folder = null) {
            MonoBehaviour view = GetOnly(type, folder);

            // With createIfNotExists false, a missing view yields null and nothing is touched.
            if (view == null && createIfNotExists) {
                view = Create(type, folder);
            }

            if (view != null) {
                view.transform.SetAsLastSibling();

                // Enabling an inactive view also reapplies the always-on-top order after it has
                // been moved to the front.
                if (!view.gameObject.activeSelf) {
                    Enable(view);
                }
            }

            return view;
        }
        
        public bool Destroy<T>() where T : MonoBehaviour {
            return Destroy(typeof(T));
        }

        public bool Destroy(Type type) {
            if (!_locked.Contains(type)) {
                if (_views.ContainsKey(type)) {
                    // Walks backwards because Destroy(view) removes each entry from this same
                    // list. Returns true in every case.
                    for (int i = _views[type].Count - 1; i >= 0; i--) {
                        Destroy(_views[type][i]);
                    }
                    
                    _views[type].Clear();
                }
                
            } else {
                // A locked type keeps its views registered and only deactivates them.
                Disable(type);
            }

            return true;
        }

        public bool Destroy(MonoBehaviour view) {
            Type type = view.GetType();

            if (!_locked.Contains(type)) {
                if (_views.ContainsKey(type)) {
                    // The view leaves the registry first, and the signals fire while the
                    // GameObject still exists. ViewDisabled fires even if the view was already
                    // inactive.
                    _views[type].Remove(view);
                }

                ViewDisabled.Dispatch(view);
                ViewDestroyed.Dispatch(view);

                if (view != null && view.gameObject != null) {
                    GameObject.DestroyImmediate(view.gameObject);
                }
                
            } else {
                Disable(view);
            }

            return true;
        }
        
        public void DestroyAll(Type exception = null) {
            List<Type> exceptionList = new List<Type>();

            // A null exception leaves the list empty, so every type is destroyed except locked
            // ones.
            if (exception != null) {
                exceptionList.Add(exception);
            }

            DestroyAll(exceptionList);
        }

        public void DestroyAll(List<Type> exceptionList) {
            // Destroy(view) only shrinks the inner lists and never adds or removes dictionary
            // keys, so enumerating _views here stays valid.
            foreach (var map in _views) {
                if (exceptionList.IndexOf(map.Key) > -1) {
                    continue;
                }

                for (int i = map.Value.Count - 1; i >= 0; i--) {
                    Destroy(map.Value[i]);
                }
            }
        }

        public void DestroyAll(MonoBehaviour exception) {
            List<MonoBehaviour> exceptionList = new List<MonoBehaviour>();

            if (exception != null) {
                exceptionList.Add(exception);
            }

            DestroyAll(exceptionList);
        }

        public void DestroyAll(List<MonoBehaviour> exceptionList) {
            foreach (var map in _views) {
                for (int i = map.Value.Count - 1; i >= 0; i--) {
                    // Exceptions are matched by reference, so only those exact instances survive.
                    if (exceptionList.IndexOf(map.Value[i]) > -1) {
                        continue;
                    }

                    Destroy(map.Value[i]);
                }
            }
        }
        
        public void SetAlwaysOnTop<T>(bool status = true) where T : MonoBehaviour {
            SetAlwaysOnTop(typeof(T), status);
        }

        public void SetAlwaysOnTop(Type type, bool status = true) {
            if (status) {
                // Removing then adding moves an existing type to the end, so the most recently
                // marked type ends up topmost, with no duplicates.
                _alwaysOnTop.Remove(type);
                _alwaysOnTop.Add(type);

            } else {
                _alwaysOnTop.Remove(type);
            }
        }
        
        public void Lock<T>() where T : MonoBehaviour {
            Lock(typeof(T));
        }
        
        public void Lock(Type type) {
            // Locking twice still leaves a single entry, so one Unlock releases it.
            if (!_locked.Contains(type)) {
                _locked.Add(type);
            }
        }
        
        public void Unlock<T>() where T : MonoBehaviour {
            Unlock(typeof(T));
        }

        public void Unlock(Type type) {
            _locked.Remove(type);
        }

        public bool Enable<T>() where T : MonoBehaviour {
            return Enable(typeof(T));
        }

        public bool Enable(Type type) {
            // Get creates a view if none exists. The method returns false only when the type has
            // no registry entry and creation failed.
            Get(type, true);

            if (_views.ContainsKey(type)) {
                for (int i = 0; i < _views[type].Count; i++) {
                    Enable(_views[type][i]);
                }

                return true;
            }

            return false;
        }

        public bool Enable(MonoBehaviour view) {
            // Only inactive views are changed; ViewEnabled is dispatched before activation. The
            // method returns true even for a null view.
            if (view != null && view.gameObject != null && !view.gameObject.activeSelf) {
                ViewEnabled.Dispatch(view);
                view.gameObject.SetActive(true);
                UpdateAlwaysOnTopViews();
            }

            return true;
        }

        public bool Disable<T>() where T : MonoBehaviour {
            return Disable(typeof(T));
        }

        public bool Disable(Type type) {
            if (_views.ContainsKey(type)) {
                for (int i = 0; i < _views[type].Count; i++) {
                    Disable(_views[type][i]);
                }

                return true;
            }

            return false;
        }

        public bool Disable(MonoBehaviour view) {
            // Only active views are changed; ViewDisabled is dispatched before deactivation.
            if (view != null && view.gameObject != null && view.gameObject.activeSelf) {
                ViewDisabled.Dispatch(view);
                view.gameObject.SetActive(false);
            }

            return true;
        }

        public void RemoveFromList<T>() where T : MonoBehaviour {
            RemoveFromList(typeof(T));
        }
        
        public void RemoveFromList(Type type) {
            if (_views.ContainsKey(type)) {
                // Forgets the views without destroying or signalling them, so their GameObjects
                // stay in the scene, no longer managed.
                _views[type].Clear();
            }
        }
        
        public void RemoveFromList(MonoBehaviour view) {
            Type type = view.GetType();
            
            if (_views.ContainsKey(type)) {
                _views[type].Remove(view);
            }
        }

        /// <summary>
        /// Each SetAsLastSibling moves a view to the end of the root's children. For example, with
        /// [Toast, Loader] marked in that order, Loader views finish above Toast views.
        /// </summary>
        private void UpdateAlwaysOnTopViews() {
            for (int i = 0; i < _alwaysOnTop.Count; i++) {
                if (_views.ContainsKey(_alwaysOnTop[i])) {
                    for (int j = 0; j < _views[_alwaysOnTop[i]].Count; j++) {
                        _views[_alwaysOnTop[i]][j].transform.SetAsLastSibling();
                    }
                }
            }
        }
    }
}
