/*
 * Fills the end-of-game scoreboard when the mediator registers. If the scoreboard model reports
 * nothing available, it hides itself and closes after a second. Otherwise it lays out up to four
 * seat slots from the current game room, then builds per-hand score cells for two teams from the
 * model's seat-keyed entries. Profile pictures arrive asynchronously from the picture service.
 * Clicking a player opens their profile, and the close button destroys this view through the view
 * manager.
 */
using System;
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.IngameService.Models.Interfaces;
using Assets.Game.Scripts.ProfilePictureService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views.ScoreboardViews;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;
using Sfs2X.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views
{
    internal class ScoreboardViewMediator : Mediator
    {
        [Inject]
        public ScoreboardView View { get; set; }

        [Inject]
        public IScoreboardModel ScoreboardModel { get; set; }

        [Inject]
        public IRoomService RoomService { get; set; }

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        [Inject]
        public ILocalizationService LocalizationService { get; set; }

        [Inject]
        public IProfilePictureService ProfilePictureService { get; set; }

        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        public override void OnRegister()
        {
            // Hiding at once and closing after one second keeps an empty board from showing; the
            // close still goes through OnCloseButtonClicked, so the click sound plays too.
            if (!ScoreboardModel.IsAvailable())
            {
                DOVirtual.DelayedCall(1, OnCloseButtonClicked);

                View.gameObject.SetActive(false);
                return;
            }

            View.CloseButtonText.text = LocalizationService._("KAPAT");
            View.CloseButton.onClick.AddListener(OnCloseButtonClicked);
            View.TotalScoreLabel.text = LocalizationService._("=SKOR=");

            // Seats run from 1 to 4, while the per-seat arrays are 0-based; index is the seat minus
            // one.
            for (var i = 1; i <= 4; i++)
            {
                var index = (i - 1);
                var seat = GameRoomHelper.Seat(RoomService.CurrentGame, i);

                // Seats past the room's MaxUsers are hidden even when the helper returns one, so a
                // two-player room shows only the first two slots.
                if (seat == null || i > RoomService.CurrentGame.MaxUsers)
                {
                    if (View.UserContainer[index] != null)
                    {
                        View.UserContainer[index].SetActive(false);
                    }

                    continue;
                }

                View.UserContainer[index].SetActive(true);

                User user = null;
                // A seat counts as a bot when room variable "rl" holds an array containing this
                // seat number; the chain stops early when the variable or its array is absent.
                var isBot = (RoomService.CurrentGame.GetVariable("rl") != null &&
                             RoomService.CurrentGame.GetVariable("rl").GetSFSArrayValue() != null &&
                             RoomService.CurrentGame.GetVariable("rl").GetSFSArrayValue().Contains(i));

                if (!string.IsNullOrEmpty(seat.UserId))
                {
                    user = SmartFoxService.Client.UserManager.GetUserByName(seat.UserId);
                }

                if (user != null || isBot)
                {
                    // Short-circuit order matters: when isBot is already true, user may be null
                    // and its name is never read, otherwise user is non-null here. A name
                    // containing "_R" also marks the seat as a bot.
                    isBot = isBot || user.Name.IndexOf("_R", StringComparison.Ordinal) > -1;
                    View.UsernameText[index].text = isBot ? LocalizationService._("Bot") : UserHelper.ScreenName(user);

                    if (!isBot)
                    {
                        // The picture may arrive after this view is destroyed, so the callback
                        // checks the view and the image slot before assigning.
                        ProfilePictureService.Load(user, false).Then(texture =>
                        {
                            if (View != null &&
                                View.gameObject != null &&
                                View.UserImage != null &&
                                View.UserImage.Length > index &&
                                View.UserImage[index] != null)
                            {
                                View.UserImage[index].texture = texture;
                            }
                        });

                        // user is declared inside the loop body, so each button's lambda captures
                        // its own seat's user rather than the last one.
                        View.UserButton[index].onClick.AddListener(() => OnUserClicked(user));
                    }
                }
                else
                {
                    View.UsernameText[index].text = string.Empty;
                }
            }

            var total1 = 0;
            var total2 = 0;
            var scores = ScoreboardModel.Get();

            for (var i = 0; i < scores.Length; i++)
            {
                var score = scores[i];

                for (var j = 0; j < 2; j++)
                {
                    var container = View.ScoreContainerTeam1;
                    var result = 0;

                    if (j == 0)
                    {
                        // Each score entry maps seat numbers to one hand's points; team 1 takes
                        // seat 1, falling back to seat 3, then 0. For example, {1:5, 4:7} gives
                        // team 1 five and team 2 seven.
                        result = score.ContainsKey(1) ? score[1] : (score.ContainsKey(3) ? score[3] : 0);
                    }
                    else
                    {
                        result = score.ContainsKey(2) ? score[2] : (score.ContainsKey(4) ? score[4] : 0);
                        container = View.ScoreContainerTeam2;
                    }

                    if (j == 0)
                    {
                        total1 += result;
                    }
                    else
                    {
                        total2 += result;
                    }

                    var cell = Instantiate(View.ScoreCellPrefab);
                    // Backgrounds cycle by hand: with two sprites, hands 1, 3 and 5 use the first
                    // and hands 2 and 4 the second.
                    cell.GetComponent<Image>().sprite = View.ScoreCellBackgrounds[i % View.ScoreCellBackgrounds.Length];
                    cell.GetComponent<ScoreboardCellView>().ScoreText.text = result.ToString();
                    cell.GetComponent<ScoreboardCellView>().TurnText.text = LocalizationService._("{0}. El", i + 1);
                    // Only team 1's cell shows the hand label, so each hand is labelled once.
                    cell.GetComponent<ScoreboardCellView>().TurnText.gameObject.SetActive(j == 0);
                    cell.GetComponent<RectTransform>().SetParent(container, false);
                }
            }

            View.TotalScoreTeam1.text = total1.ToString();
            View.TotalScoreTeam2.text = total2.ToString();
            View.ScoreScroller.normalizedPosition = Vector2.zero;

            // The reset repeats after 0.2 seconds so it still holds once the new cells have
            // changed the scroll content; (0,0) is the bottom-left end.
            DOVirtual.DelayedCall(0.2f, () =>
            {
                View.ScoreScroller.normalizedPosition = Vector2.zero;
            });
        }

        private void OnUserClicked(User user)
        {
            ViewManagerService.Create<ProfileView>().User = user;

            PlayAudio.Dispatch(Sounds.Instance.Click);
        }

        private void OnCloseButtonClicked()
        {
            ViewManagerService.Destroy(View);

            PlayAudio.Dispatch(Sounds.Instance.Click);
        }
    }
}
