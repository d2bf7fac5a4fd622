/*
 * Each frame it picks the first child of the ScrollRect's content whose position, in this object's
 * local space, lies between minus half its width and its full width. When that pick differs from
 * the last one, DOTween scales the picked child to full size and every other child to 80% over 0.2
 * seconds. Drag begin and drag end only set a flag.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.UIExtensions
{
    class ScrollRectHorizontalSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        private bool _mouseDown;
        private bool _snap;
        /// <summary>
        /// Starts at -1, so the first Update always counts as a change and sets the scales.
        /// </summary>
        private int _selected = -1;

        public void Update() {

            var scroll = GetComponent<ScrollRect>();
            if (scroll.content.childCount < 1) return;

            // Stays 0 when no child falls in the window, so the first child is picked.
            var activeChild = 0;

            var pos = Vector3.zero;
            for (int i = 0; i < scroll.content.childCount; i++) {
                pos = transform.GetComponent<RectTransform>().InverseTransformPoint(scroll.content.GetChild(i).GetComponent<RectTransform>().position);
                // A child 200 wide at local x -80 is picked, since -100 <= -80 <= 200.
                if (pos.x <= scroll.content.GetChild(i).GetComponent<RectTransform>().sizeDelta.x) {
                    if (pos.x >= scroll.content.GetChild(i).GetComponent<RectTransform>().sizeDelta.x / 2f * -1) {
                        activeChild = i;
                        break;
                    }
                }
            }

            if (activeChild != _selected) {
                _selected = activeChild;
                _snap = true;
                for (int i = 0; i < scroll.content.childCount; i++) {

                    // Stops any unfinished scale tween so two tweens never drive the same
                    // transform.
                    scroll.content.GetChild(i).DOKill();

                    if (i == activeChild) {
                        scroll.content.GetChild(i).DOScale(Vector3.one, 0.2f);
                    }
                    else {
                        scroll.content.GetChild(i).DOScale(Vector3.one * 0.8f, 0.2f);
                    }
                }
            }
        }

        public void OnEndDrag(PointerEventData eventData) {
            _mouseDown = false;
        }

        public void OnBeginDrag(PointerEventData eventData) {
            _mouseDown = true;
        }
    }
}
