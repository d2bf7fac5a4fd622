/*
 * Sets the loading overlay's label to a localized waiting message when the mediator registers. It
 * holds no state and adds no listeners, so it has nothing to remove.
 */
using Assets.Core.LocalizationService.Services.Interfaces;
using TMPro;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using UnityEngine;

namespace Assets.Game.Scripts.Views
{
    internal class LoadingViewMediator : Mediator
    {
        #region Dependencies

        [Inject]
        public LoadingView View { get; set; }
        [Inject]
        public ILocalizationService LocalizationService { get; set; }

        #endregion

        #region Overrides

        public override void OnRegister()
        {
            View.Text.text = LocalizationService._("Lütfen Bekleyiniz...");
        }

        #endregion
    }
}
