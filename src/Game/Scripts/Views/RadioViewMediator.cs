/*
 * Connects the radio panel's controls to its RadioPlayer. The slider sets the AudioSource volume,
 * the switcher starts or stops playback, and the button animates the panel between two heights.
 * OnRegister applies the current slider and switcher values once, so the player matches the UI
 * before any change. OnRemove stops playback.
 */
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;

namespace Assets.Game.Scripts.Views
{
    using UnityEngine;

    internal class RadioViewMediator : Mediator
    {
        [Inject]
        public RadioView View { get; set; }

        public override void OnRegister()
        {
            View.Button.onClick.AddListener(OnButtonClicked);
            View.Switcher.OnChanged += OnSwitcherChanged;
            View.Slider.onValueChanged.AddListener(OnSliderChanged);
            OnSliderChanged(View.Slider.value);
            OnSwitcherChanged(View.Switcher.Checked);
        }

        private void OnSliderChanged(float value)
        {
            View.Player.GetComponent<AudioSource>().volume = value;
        }

        private void OnButtonClicked()
        {
            var rt = View.Container;
            rt.DOKill();
            var size = rt.sizeDelta;
            // Collapses the panel if it is taller than 77, otherwise expands it. For example, 215
            // goes to 77 and 77 goes to 215. DOKill beforehand stops any running tween, so a click
            // mid-animation decides from the current height.
            size.y = rt.sizeDelta.y > 77 ? 77 : 215;
            rt.DOSizeDelta(size, 0.25f);
        }

        private void OnSwitcherChanged(bool status)
        {
            if (status == false)
            {
                View.Player.Stop();
            }
            else
            {
                View.Player.Play();
            }
        }

        public override void OnRemove()
        {
            View.Player.Stop();
        }
    }
}
