/*
 * Hooks two buttons to the Scrollbar on the same object, each click moving its value by one step's
 * share of the 0 to 1 range, up or down.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UIExtensions
{
    [RequireComponent(typeof(Scrollbar))]
    class ScrollBarButtons : MonoBehaviour{
        public Button UpButton;
        public Button DownButton;

        private Scrollbar _scrollbar;
        private int _direction;

        [UsedImplicitly]
        void Start() {
            _scrollbar = GetComponent<Scrollbar>();
            UpButton.onClick.AddListener(OnUpButtonClicked);
            DownButton.onClick.AddListener(OnDownButtonClicked);
        }

        private void OnUpButtonClicked() {
            if(_scrollbar == null) return;
            // With numberOfSteps at 4, each click adds 0.25, and the Scrollbar clamps the result
            // to 0 to 1.
            _scrollbar.value += 1f/ _scrollbar.numberOfSteps;
        }

        private void OnDownButtonClicked() {
            if (_scrollbar == null) return;
            // The same step as the up button, negated, so the value falls by the same amount.
            _scrollbar.value += 1f / _scrollbar.numberOfSteps * -1;
        }
    }
}
