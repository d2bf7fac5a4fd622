/*
 * Holds the name field, level toggles and apply button that AdminPrivilegeViewMediator reads and
 * wires.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.AdminViews {
    class AdminPrivilegeView : View {
        public InputField UsernameInputField;
        public ToggleGroup LevelToggleGroup;
        public Button ApplyButton;
    }
}
