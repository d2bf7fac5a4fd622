using System;

namespace Assets.Game.Scripts.Views.AlertViews
{
    /// <summary>
    /// What an alert shows: its text and buttons. A non-empty Id lets DestroyAlertViewWithIdSignal
    /// close it; OnComplete gets the index of the button that closed it.
    /// </summary>
    internal class AlertVO
    {
        public string Id;
        public string Text;
        public AlertButtonVO[] Buttons;
        public Action<int> OnComplete;
    }
}
