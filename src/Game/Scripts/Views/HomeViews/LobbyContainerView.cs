/*
 * Runs a horizontal, wrap-around carousel of lobby cards that are the children of this
 * RectTransform. The first Update that finds children picks the active card and snaps every card
 * into place with Sort(true). After that, while the mouse is dragged, Preview moves each card
 * partway toward its neighbouring slot every frame. On release, ActiveIndex either moves by one
 * (wrapping through GetSiblingIndex) or stays, and Sort tweens all cards to their slots. Preview
 * and Sort share one slot layout: the centre is (0,125) at scale 1, offset 1 is at x = ±340,
 * offset n≥2 is at x = ±325·n, and scale is 1 − n/10.
 */
using DG.Tweening;
using UnityEngine;
using JetBrains.Annotations;
using System.Collections.Generic;

namespace Assets.Game.Scripts.Views.HomeViews
{
    internal class LobbyContainerView : MonoBehaviour
    {
        /// <summary>
        /// Activated once a drag passes 20 pixels and deactivated 0.2 seconds after release; Start
        /// deactivates it.
        /// </summary>
        public GameObject Disabler;
        /// <summary>
        /// Read only when a press begins, so clearing it does not end a drag already under way.
        /// </summary>
        public bool Interactable = true;
        /// <summary>
        /// Child index of the centred card, or -1 until Update has found children; GetActive and
        /// dragging both depend on it.
        /// </summary>
        public int ActiveIndex { get; private set; }

        private RectTransform _rect;
        /// <summary>
        /// True from a press inside the drag band until the button is released.
        /// </summary>
        private bool _mouseDown;

        private float _animationDuration = 0.5f;
        /// <summary>
        /// Screen position of the press; drag distance is measured from it every frame.
        /// </summary>
        private Vector3 _position = Vector3.zero;

        public LobbyItemView GetActive()
        {
            // Returns null until a card has been chosen, otherwise the LobbyItemView on the active
            // child.
            return ActiveIndex == -1 ? null : _rect.GetChild(ActiveIndex).GetComponent<LobbyItemView>();
        }

        [UsedImplicitly]
        private void Start()
        {
            // -1 means no card chosen yet, so the first Update with children runs the selection
            // and the snap.
            ActiveIndex = -1;
            _rect = GetComponent<RectTransform>();

            Disabler.SetActive(false);
        }

        [UsedImplicitly]
        private void Update()
        {
            // Runs only once, the first time children exist, because ActiveIndex is never set back
            // to -1.
            if (ActiveIndex == -1 && _rect.childCount > 0)
            {
                ActiveIndex = 0;

                // Starts from child 0, then takes the first later child whose VO.UserCount lies in
                // 1..110; for example, counts 0, 0, 45 select index 2. Child 0 is never tested, so
                // it stays chosen only when no later child qualifies.
                for (int i = 1; i < _rect.childCount; i++)
                {
                    LobbyItemView view = _rect.GetChild(i).GetComponent<LobbyItemView>();

                    if (view.VO.UserCount > 0 && view.VO.UserCount <= 110)
                    {
                        ActiveIndex = i;
                        break;
                    }
                }

                // Snaps without tweens, so the first frame already shows the final layout.
                Sort(true);
            }

            if (Input.GetMouseButtonDown(0))
            {
                if(Interactable)
                {
                    _position = Input.mousePosition;

                    Vector3 worldPos = Camera.main.ScreenToWorldPoint(_position);
                    // Only presses inside this world-space vertical band start a drag, so taps
                    // elsewhere on screen do not move the carousel; with no room yet there is
                    // nothing to drag.
                    _mouseDown = ActiveIndex != -1 && worldPos.y < 3.6f && worldPos.y > -2f;
                }
            }

            if (_mouseDown)
            {
                Vector3 move = Input.mousePosition - _position;
                bool isLeft = move.x < 0f;
                // Drag progress in 0..1 that reaches 1 at a quarter of the screen width; on a
                // 1080-pixel-wide screen, a 135-pixel drag gives 0.5.
                float normalized = Mathf.Clamp(Mathf.Abs(move.x / (Screen.width / 4f)), 0f, 1f);

                Preview(isLeft, normalized);

                if (Mathf.Abs(move.x) >= 20f)
                {
                    Disabler.SetActive(true);
                }

                if (Input.GetMouseButtonUp(0))
                {
                    _mouseDown = false;

                    // Under 50 pixels the release snaps back to the same card. At 50 or more, a
                    // left drag moves to the next child and a right drag to the previous one,
                    // wrapping at both ends.
                    if (Mathf.Abs(move.x) >= 50f)
                    {
                        ActiveIndex = GetSiblingIndex(ActiveIndex + (isLeft ? 1 : -1));
                    }

                    Sort();

                    // Keeps Disabler active briefly after release; the null check skips the call
                    // if the object was destroyed during the delay.
                    DOVirtual.DelayedCall(0.2f, () =>
                    {
                        if (Disabler == null) return;
                        Disabler.SetActive(false);
                    });
                }
            }
        }

        /// <summary>
        /// Places every card partway between its slot and the slot one step over, scaled by
        /// normalized, without tweens. DOKill(true) first completes any running tween, so the tween
        /// cannot overwrite these positions. Example: a left drag at 0.5 puts the active card at
        /// (-170, 62.5) with scale 0.95, and the right neighbour at (170, 62.5).
        /// </summary>
        private void Preview(bool isLeft, float normalized)
        {
            // Records cards already placed. With wrapping, ActiveIndex + i and ActiveIndex - i can
            // be the same child (for example 4 cards with i = 2), and the right-hand pass places
            // it.
            List<RectTransform> list = new List<RectTransform>();
            RectTransform rect = null;

            rect = GetSibling(ActiveIndex);
            rect.DOKill(true);
            rect.anchoredPosition = Vector3.Lerp(new Vector2(0f, 125f), new Vector2(340f * (isLeft ? -1 : 1), 0f), normalized);
            rect.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.9f, normalized);
            list.Add(GetSibling(ActiveIndex));

            // Offsets run up to childCount - 1, so every card is reached from both directions, and
            // the list check places each card once.
            for (int i = 1; i < _rect.childCount; i++)
            {
                if (list.IndexOf(GetSibling(ActiveIndex + i)) == -1)
                {
                    rect = GetSibling(ActiveIndex + i);
                    rect.DOKill(true);

                    // Target slot: one step nearer the centre on a left drag, one step further out
                    // on a right drag; 0 means the centre slot.
                    int to = i + (isLeft ? -1 : 1);
                    rect.anchoredPosition = Vector3.Lerp(
                        new Vector2(i * (i == 1 ? 340f : 325f), 0f), 
                        to == 0 ? new Vector2(0f, 125f) : new Vector2(to * (to == 1 ? 340f : 325f), 0f), normalized);
                    rect.localScale = Vector3.Lerp(Vector3.one * (1f - i / 10f), to == 0 ? Vector3.one : Vector3.one * (1f - to / 10f), normalized);
                    list.Add(rect);
                }

                if (list.IndexOf(GetSibling(ActiveIndex - i)) == -1)
                {
                    rect = GetSibling(ActiveIndex - i);
                    rect.DOKill(true);

                    // Mirror of the right side: a left drag pushes left-hand cards one slot
                    // further out.
                    int to = i + (isLeft ? 1 : -1);
                    rect.anchoredPosition = Vector3.Lerp(new Vector2(i * (i == 1 ? 340f : 325f) * -1, 0f),
                        to == 0 ? new Vector2(0f, 125f) : new Vector2(to * (to == 1 ? 340f : 325f) * -1, 0f), normalized);
                    rect.localScale = Vector3.Lerp(Vector3.one * (1f - i / 10f), to == 0 ? Vector3.one : Vector3.one * (1f - to / 10f), normalized);
                    list.Add(rect);
                }

            }
        }

        /// <summary>
        /// Moves every card to its slot for the current ActiveIndex, instantly when force is set
        /// and otherwise with tweens of _animationDuration. A card more than 340 units from its
        /// target, such as one that wrapped around from the far side, first jumps to 300 units
        /// outside its slot and then slides in, so it does not sweep across the row.
        /// </summary>
        private void Sort(bool force = false)
        {
            List<RectTransform> list = new List<RectTransform>();
            RectTransform rect = null;

            rect = GetSibling(ActiveIndex);
            rect.DOKill(true);

            if(force)
            {
                rect.anchoredPosition = new Vector2(0f, 125f);
                rect.localScale = Vector3.one;
            }
            else
            {
                rect.DOAnchorPos(new Vector2(0f, 125f), _animationDuration);
                rect.DOScale(Vector3.one, _animationDuration);
            }

            list.Add(GetSibling(ActiveIndex));

            for (int i = 1; i < _rect.childCount; i++)
            {
                if (list.IndexOf(GetSibling(ActiveIndex + i)) == -1)
                {
                    rect = GetSibling(ActiveIndex + i);
                    rect.DOKill(true);

                    // Example: right-hand slot 2 is at x = 650. A card now at -340 is 990 away, so
                    // it jumps to 950, tweens back to 650, and takes scale 0.8 at once.
                    if(force || Mathf.Abs(rect.anchoredPosition.x - (i * (i == 1 ? 340f : 325f))) > 340f)
                    {
                        Vector2 to = new Vector2(i * (i == 1 ? 340f : 325f) + (force ? 0 : 300), 0f);
                        rect.anchoredPosition = to;

                        if(!force)
                        {
                            to.x -= 300;
                            rect.DOAnchorPos(to, _animationDuration);
                        }

                        rect.localScale = Vector3.one * (1f - i / 10f);
                    }
                    else
                    {
                        rect.DOAnchorPos(new Vector2(i * (i == 1 ? 340f : 325f), 0f), _animationDuration);
                        rect.DOScale(Vector3.one * (1f - i / 10f), _animationDuration);
                    }

                    list.Add(rect);
                }

                if (list.IndexOf(GetSibling(ActiveIndex - i)) == -1)
                {
                    rect = GetSibling(ActiveIndex - i);
                    rect.DOKill(true);

                    // Mirror for the left side: such a card enters from 300 units beyond its slot
                    // on the left.
                    if (force || Mathf.Abs(rect.anchoredPosition.x - (i * (i == 1 ? 340f : 325f) * -1)) > 340f)
                    {
                        Vector2 to = new Vector2(i * (i == 1 ? 340f : 325f) * -1 - (force ? 0: 300), 0f);
                        rect.anchoredPosition = to;

                        if (!force)
                        {
                            to.x += 300;
                            rect.DOAnchorPos(to, _animationDuration);
                        }

                        rect.localScale = Vector3.one * (1f - i / 10f);
                    }
                    else
                    {
                        rect.DOAnchorPos(new Vector2(i * (i == 1 ? 340f : 325f) * -1f, 0f), _animationDuration);
                        rect.DOScale(Vector3.one * (1f - i / 10f), _animationDuration);
                    }

                    list.Add(rect);
                }
            }
        }

        /// <summary>
        /// Wraps an index into 0..childCount-1 by adding or subtracting childCount until it fits;
        /// with 4 children, -1 gives 3, 5 gives 1, and -6 gives 2 after two passes.
        /// </summary>
        private int GetSiblingIndex(int index)
        {
            while (true)
            {
                if (index < 0) index = _rect.childCount + index;
                if (index >= _rect.childCount) index -= _rect.childCount;

                if (index < 0 || index >= _rect.childCount) continue;
                return index;
            }
        }

        private RectTransform GetSibling(int index)
        {
            // Turns an offset that may be out of range into the RectTransform of the wrapped
            // child.
            return _rect.GetChild(GetSiblingIndex(index)).GetComponent<RectTransform>();
        }
    }
}
