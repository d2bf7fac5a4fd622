/*
 * A card's UI element that turns raw pointer events into CardViewPointerEventType values and
 * dispatches them on its own OnPointerSignal for listeners to subscribe to. The Button's
 * interactable flag gates every dispatch, and the disabled overlay also gates presses. The
 * overlay's active state is the only disabled flag the view keeps.
 */
using Assets.CardGameUtils;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Pisti.Scripts.Views
{
    internal class CardView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] public Card Card = new Card();
        public Button Button;
        public Image ShadowLeftImage;
        public Image ShadowRightImage;
        public Image BackImage;
        public Image CardImage;
        public Image DisabledImage;
        public bool IsHidden;
        [HideInInspector] public bool Clicked;
        [HideInInspector] public Signal<CardViewPointerEventType> OnPointerSignal = new Signal<CardViewPointerEventType>();
        
        private bool _mouseDown;

        public bool IsDisabled()
        {
            // With no DisabledImage assigned, a card always counts as enabled.
            return DisabledImage != null && DisabledImage.gameObject.activeSelf;
        }

        public void SetDisabled(bool status)
        {
            // Returns early when the state already matches, and does nothing without a
            // DisabledImage.
            if (IsDisabled() == status)
                return;
            if (DisabledImage != null)
                DisabledImage.gameObject.SetActive(status);
        }

        public void OnPointerEnter(PointerEventData data)
        {
            if (Button != null && !Button.interactable)
                return;
            OnPointerSignal.Dispatch(CardViewPointerEventType.Enter);
        }

        public void OnPointerExit(PointerEventData data)
        {
            if (Button != null && !Button.interactable)
                return;
            OnPointerSignal.Dispatch(CardViewPointerEventType.Exit);
        }

        public void OnPointerUp(PointerEventData data)
        {
            // && binds tighter than ||, so presses are dropped when the button exists and is
            // non-interactable, or when the card is disabled. The hover events above still fire on
            // a disabled card.
            if (Button != null && !Button.interactable || IsDisabled())
                return;
            OnPointerSignal.Dispatch(CardViewPointerEventType.Up);
        }

        public void OnPointerDown(PointerEventData data)
        {
            if (Button != null && !Button.interactable || IsDisabled())
                return;
            OnPointerSignal.Dispatch(CardViewPointerEventType.Down);
        }
    }
}
