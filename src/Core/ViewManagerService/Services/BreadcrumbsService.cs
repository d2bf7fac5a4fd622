/*
 * Keeps an ordered trail of views and keeps the newest one enabled. Add disables every earlier
 * entry through the view manager before enabling the new one, and popping the last entry
 * re-enables the one now beneath it. Each change dispatches BreadcrumbsUpdatedSignal with the new
 * length and logs the trail as a warning. Remove hands off to Pop when the view is last, so only
 * removal from the middle skips the re-enable step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.Core.ViewManagerService.Signals;
using Assets.Core.ViewManagerService.Services.Interfaces;

namespace Assets.Core.ViewManagerService.Services {
    public class BreadcrumbsService : IBreadcrumbsService {

        [Inject]
        public BreadcrumbsUpdatedSignal BreadcrumbsUpdated {get; set;}
        
        [Inject]
        public IViewManagerService ViewManagerService {get; set;}

        public int Length {get {return _list.Count;}}

        /// <summary>
        /// Order is trail order: index 0 is the first view added, and the last index is the one
        /// currently shown.
        /// </summary>
        private List<MonoBehaviour> _list = new List<MonoBehaviour>();

        public BreadcrumbsService() {}
        
        public MonoBehaviour GetFirst() {
            return Length > 0 ? _list[0] : null;
        }
        
        public MonoBehaviour GetLast() {
            return Length > 0 ? _list[Length - 1] : null;
        }
        
        public MonoBehaviour[] GetList() {
            return _list.ToArray();
        }
        
        public void Add(MonoBehaviour view) {
            for (int i = 0; i < Length; i++) {
                ViewManagerService.Disable(_list[i]);
            }

            _list.Add(view);
            ViewManagerService.Enable(view);
            BreadcrumbsUpdated.Dispatch(Length);
            
            // ToString returns an empty string for an empty trail, so nothing is logged then.
            if (!string.IsNullOrEmpty(ToString().Trim())) {
                Debug.LogWarning(ToString().Trim());
            }
        }
        
        public MonoBehaviour Pop(MonoBehaviour target = null) {
            if (Length == 0) {
                return null;
            }
            
            MonoBehaviour pop = GetLast();

            // A target that is not last is removed from the middle and returned; the last view
            // stays enabled. For example, with [A, B, C], Pop(A) leaves [B, C] and returns A. A
            // target that is not in the trail is still returned.
            if (target != null && pop != target) {
                pop = target;
                Remove(pop);
                return pop;
            }

            // The popped view is not disabled here; only the newly exposed last view is
            // re-enabled.
            _list.RemoveAt(Length - 1);

            if (GetLast() != null) {
                ViewManagerService.Enable(GetLast());
            }

            BreadcrumbsUpdated.Dispatch(Length);
            
            if (!string.IsNullOrEmpty(ToString().Trim())) {
                Debug.LogWarning(ToString().Trim());
            }

            return pop;
        }
        
        public bool Remove(MonoBehaviour view) {
            // On an empty trail a null view equals GetLast's null, so this branch returns true
            // without removing anything.
            if (GetLast() == view) {
                Pop(view);
                return true;

            } else if (_list.Remove(view)) {
                BreadcrumbsUpdated.Dispatch(Length);
                
                if (!string.IsNullOrEmpty(ToString().Trim())) {
                    Debug.LogWarning(ToString().Trim());
                }
                
                return true;
            }

            return false;
        }
        
        public void Reset() {
            if (Length == 0) {
                return;
            }

            // Each Pop dispatches its own update and re-enables the next view down, so every lower
            // view is enabled in turn before the trail is empty.
            while (Pop() != null) {}

            BreadcrumbsUpdated.Dispatch(Length);
            
            if (!string.IsNullOrEmpty(ToString().Trim())) {
                Debug.LogWarning(ToString().Trim());
            }
        }

        /// <summary>
        /// Builds " &gt; A &gt; B" and trims it. For example, a trail of Menu then Shop gives "&gt;
        /// Menu &gt; Shop".
        /// </summary>
        public override string ToString() {
            string trail = string.Empty;

            for (int i = 0; i < _list.Count; i++) {
                trail += " > " + _list[i].GetType().Name;
            }

            return trail.Trim();
        }
    }
}
