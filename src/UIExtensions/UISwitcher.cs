/*
 * A toggle switch: on Start it reuses or adds a Button, hooks its click and draws the current
 * state. Each click raises OnClicked, and while Interactable it flips Checked, redraws and raises
 * OnChanged with the new value. Drawing pins the Indicator's anchors and pivot to the right edge
 * when checked or the left edge when not, and swaps the Image sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UIExtensions
{
    /// <summary>
    /// ExecuteInEditMode makes Start run in the editor as well, so the Button can be added and the
    /// graphics drawn outside play mode.
    /// </summary>
    [ExecuteInEditMode]
    class UISwitcher : MonoBehaviour
    {
        public bool Interactable = true;
        public bool Checked = true;
        public RectTransform Indicator;
        public Sprite SpriteOn;
        public Sprite SpriteOff;

        public Action OnClicked = () => { };
        public Action<bool> OnChanged = b => { };

        void Start() {

            var updateGraphicsOnStart = true;

            if (updateGraphicsOnStart) {
                //Add button
                var button = GetComponent<Button>();
                if (button == null)
                    button = gameObject.AddComponent<Button>();
                button.onClick.AddListener(OnButtonClicked);
                UpdateGraphics();
            }
        }

        private void OnButtonClicked() {
            OnClicked();
            // OnClicked has already fired at this point, so listeners see taps even on a switch
            // that is not interactable.
            if (!Interactable) return;
            Checked = !Checked;
            UpdateGraphics();
            OnChanged(Checked);
        }

        private void UpdateGraphics() {
            // Nothing is drawn unless the indicator and both sprites are assigned, and that
            // includes the Image sprite.
            if (Indicator == null || SpriteOn == null || SpriteOff == null)
                return;
            Indicator.anchorMin = Indicator.anchorMax = Indicator.pivot = Checked ? new Vector2(1f, 0.5f) : new Vector2(0f, 0.5f);
            if(GetComponent<Image>() != null)
                GetComponent<Image>().sprite = Checked ? SpriteOn : SpriteOff;
        }
    }
}
