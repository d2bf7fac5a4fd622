/*
 * Fills a room-invite detail panel from a game room's settings, then moves the panel under a given
 * container. The mediator's OnRegister reads the settings through GameRoomHelper.Settings, writes
 * the four value texts and their localized labels, and then reparents the view. OnDestroy and
 * OnRemove both take the view off the view manager's list. The view's Room and Container must be
 * set before registration.
 */
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.Utils;
using Assets.Pisti.Scripts.Views;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using Sfs2X.Entities;

namespace Assets.Pisti.Scripts.Views
{
    internal class InviteRequestDetailsView : View
    {
        [HideInInspector]
        public RectTransform Container;
        [HideInInspector]
        public Room Room;
        public TextMeshProUGUI BetText,
                               TimeText,
                               TypeText,
                               ScoreText;
        [Header("Localization")]
        public TextMeshProUGUI BetLabel,
                               TimeLabel,
                               TypeLabel,
                               ScoreLabel;
    }

    internal class InviteRequestDetailsViewMediator : Mediator
    {
        [Inject]
        public InviteRequestDetailsView View { get; set; }

        [Inject]
        public ILocalizationService LocalizationService { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }
        
        public override void OnRegister()
        {
            // If either is null, OnRegister quits silently: no text is filled and the panel stays
            // where it was spawned.
            if(View.Room == null || View.Container == null) return;

            var settings = GameRoomHelper.Settings(View.Room);

            View.BetText.text = settings.Points.ToCasual();
            // A Type of 4 picks one localized key, and any other value picks the other.
            View.TypeText.text = settings.Type == 4 ? LocalizationService._("Eşli") : LocalizationService._("Tekli");
            // A Timer of 0 shows a localized key instead of a number; for example, a Timer of 30
            // shows "30".
            View.TimeText.text = settings.Timer == 0 ? LocalizationService._("Yok") : settings.Timer.ToString();
            View.ScoreText.text = settings.Object.GetInt("gs").ToString();

            View.BetLabel.text = LocalizationService._("M.Puanı");
            View.ScoreLabel.text = LocalizationService._("M.Skoru");
            View.TimeLabel.text = LocalizationService._("Süre/sn");
            View.TypeLabel.text = LocalizationService._("Oyun Türü");

            // Passing false for worldPositionStays keeps the panel's local layout values relative
            // to the new parent instead of preserving its world position.
            View.GetComponent<RectTransform>().SetParent(View.Container, false);
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            // Removal is called from both OnDestroy and OnRemove, so it can run twice for the same
            // view.
            ViewManagerService.RemoveFromList(View);
        }

        public override void OnRemove()
        {
            ViewManagerService.RemoveFromList(View);
        }
    }
}
