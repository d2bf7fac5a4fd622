/*
 * Holds the radio panel's inspector references: the resizable container, toggle button, player,
 * volume slider and on/off switcher.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.UIExtensions;
using Crosstales.Radio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views
{
    internal class RadioView : View
    {
        public RectTransform Container;
        public Button Button;
        public RadioPlayer Player;
        public Slider Slider;
        public UISwitcher Switcher;
    }
}
