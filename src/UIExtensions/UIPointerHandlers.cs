/*
 * Passes the EventSystem's pointer down, up, click, enter and exit calls on to public Action
 * fields, so other code can subscribe by assigning a delegate instead of writing its own handler
 * component.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.UIExtensions
{
    class UIPointerHandlers: MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler {
        /// <summary>
        /// Each delegate starts as a no-op so the handlers can invoke it without a null check;
        /// setting a field to null makes the matching pointer event throw.
        /// </summary>
        public Action<PointerEventData> PointerDown = data => { };
        public Action<PointerEventData> PointerUp = data => { };
        public Action<PointerEventData> PointerClick = data => { };
        public Action<PointerEventData> PointerEnter = data => { };
        public Action<PointerEventData> PointerExit = data => { };

        public void OnPointerDown(PointerEventData eventData) {
            PointerDown(eventData);
        }

        public void OnPointerUp(PointerEventData eventData) {
            PointerUp(eventData);
        }

        public void OnPointerClick(PointerEventData eventData) {
            PointerClick(eventData);
        }

        public void OnPointerEnter(PointerEventData eventData) {
            PointerEnter(eventData);
        }

        public void OnPointerExit(PointerEventData eventData) {
            PointerExit(eventData);
        }
    }
}
