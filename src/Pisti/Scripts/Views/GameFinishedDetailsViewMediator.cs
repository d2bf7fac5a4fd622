/*
 * Builds the end-of-game message from the result in View.Data, picks one of three wordings, moves
 * the view under View.Container and plays a win or lose sound. The canak amount comes from the
 * current game when it is positive, otherwise from IngameModel.LastCanak. The view is taken off
 * the view manager's list in both OnDestroy and OnRemove.
 */
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts;
using Assets.Game.Scripts.IngameService.Models.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Utils;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using JetBrains.Annotations;
using System;
using UnityEngine;

namespace Assets.Pisti.Scripts.Views
{
    internal class GameFinishedDetailsViewMediator : Mediator
    {
        [Inject] public GameFinishedDetailsView View { get; set; }
        [Inject] public IViewManagerService ViewManagerService { get; set; }
        [Inject] public IRoomService RoomService { get; set; }
        [Inject] public IIngameModel IngameModel { get; set; }
        [Inject] public ISmartFoxService SmartFoxService { get; set; }
        [Inject] public ILocalizationService LocalizationService { get; set; }
        [Inject] public PlayAudioSignal PlayAudio { get; set; }

        public override void OnRegister()
        {
            // Without a container or data, the view gets no text and is not reparented.
            if (View.Container == null || View.Data == null)
                return;
            
            var userName = View.Data.GetUtfString("userName");
            // userName may list several winners joined by " ve ". For example, "A ve B" splits
            // into [A, B] and is rejoined with the localized separator. The split array is kept
            // for the sound check below.
            var winners = userName.Split(new[] { " ve " }, StringSplitOptions.RemoveEmptyEntries);
            userName = string.Join(LocalizationService._(" ve "), winners);
            var canak = RoomService.CurrentGame != null && RoomService.CurrentGame.Canak() > 0
                ? RoomService.CurrentGame.Canak()
                : IngameModel.LastCanak;
            var score = View.Data.GetInt("score");
            // Chips equal the stake times the seat count. For example, 100 points at a 4-seat
            // table gives 400. With no current game the stake is unknown and counts as 0.
            var chips = (RoomService.CurrentGame != null ? RoomService.CurrentGame.Settings().Points : 0) *
                        (RoomService.CurrentGame != null ? RoomService.CurrentGame.MaxUsers : 2);
            // The canak wording is chosen either by an explicit true canak flag or by a score key
            // equal to 0.
            var isCanak = View.Data.ContainsKey("canak") && View.Data.GetBool("canak");
            if (!isCanak)
                isCanak = View.Data.ContainsKey("score") && View.Data.GetInt("score") == 0;
            if (isCanak)
            {
                // Only this wording adds the canak to the chips and formats the total with
                // ToCasual; the other two pass the raw chips.
                View.Text.text = LocalizationService._("{0} çanağı kırarak {1} chip kazandı.",
                    userName, (canak + chips).ToCasual());
            }
            else if (score > 0)
            {
                View.Text.text = LocalizationService._("{0} oyunu {1} sayı ile bitirip {2} chip kazanmıştır.",
                    userName, score, chips);
            }
            else
            {
                View.Text.text = LocalizationService._("{0} oyunu kazanarak {1} chip kazanmıştır.",
                    userName, chips);
            }
            
            // Passing false keeps the view's local position, rotation and scale rather than its
            // world placement.
            View.GetComponent<RectTransform>().SetParent(View.Container, false);

            // The win sound plays when the local player's screen name is one of the winners'
            // names.
            if (Array.IndexOf(winners, SmartFoxService.Me.ScreenName()) > -1)
            {
                PlayAudio.Dispatch(Sounds.Instance.Win, 1.0f);
            }
            else
            {
                PlayAudio.Dispatch(Sounds.Instance.Lose, 1.0f);
            }
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            ViewManagerService.RemoveFromList(View);
        }

        public override void OnRemove()
        {
            ViewManagerService.RemoveFromList(View);
        }
    }
}
