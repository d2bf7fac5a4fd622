using System;

namespace Assets.Game.Scripts.Views.AlertViews
{
    /// <summary>
    /// One alert button; its Color picks the button prefab and OnClicked runs after the alert is
    /// closed.
    /// </summary>
    internal class AlertButtonVO
    {
        public enum AlertButtonColor
        {
            Green,
            Red
        }

        public AlertButtonColor Color;
        public string Text;
        public Action OnClicked;
    }
}
