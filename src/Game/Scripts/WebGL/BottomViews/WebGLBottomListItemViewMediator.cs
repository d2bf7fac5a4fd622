/*
 * Fills one row of the leaderboard or friends list from the WebGLBottomListItemView fields that
 * WebGLBottomViewMediator sets before parenting the row. It also handles the row's two buttons.
 * OnRegister picks the background, texts and button visibility from Order, IsLeaderboardItem and
 * Invitable, then starts an asynchronous picture load. Invitable rows send a Facebook app request
 * to their own id. Other rows send through FriendsService.SendZL and flag their FriendHelper so
 * that the send button stays disabled.
 */
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Game.Scripts.ProfilePictureService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Utils;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;
using Facebook.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.WebGL.BottomViews
{
  class WebGLBottomListItemViewMediator : Mediator
  {
    private IPromise<Texture2D> _promise;

    [Inject]
    public WebGLBottomListItemView View { get; set; }

    [Inject]
    public IProfilePictureService ProfilePictureService { get; set; }

    [Inject]
    public IFriendsService FriendsService { get; set; }

    [Inject]
    public ILocalizationService LocalizationService { get; set; }

    [Inject]
    public PlayAudioSignal PlayAudio { get; set; }

    public override void OnRegister()
    {
      // Rows alternate backgrounds by parity, so Order 1 gets Background2 and Order 2 gets
      // Background1.
      View.GetComponent<Image>().sprite = View.Order % 2 == 0 ? View.Background1 : View.Background2;
      // An Order of 0 or below hides the number.
      View.OrderText.gameObject.SetActive(View.Order > 0);
      View.OrderText.text = View.Order.ToString();
      View.NameText.text = View.Item.ScreenName;
      View.PointsText.text = CasualNumberHelper.ToCasual(View.Item.Points);
      View.InviteButton.onClick.AddListener(OnInviteButtonClicked);
      View.SendButton.onClick.AddListener(OnSendButtonClicked);
      // Leaderboard rows show neither button; other rows show invite when invitable and send
      // otherwise.
      View.InviteButton.gameObject.SetActive(!View.IsLeaderboardItem && View.Invitable);
      View.SendButton.gameObject.SetActive(!View.IsLeaderboardItem && !View.Invitable);
      // The texture arrives later, and by then the list may have been rebuilt and this row
      // destroyed, hence the null checks before assigning it.
      if (!View.Invitable)
        ProfilePictureService.Load(View.Item.Id, View.Item.Photo, false).Then(texture => { if (View != null && View.ProfilePicture != null) View.ProfilePicture.texture = texture; });
      else
        ProfilePictureService.Load(View.Item.Photo).Then(texture => { if (View != null && View.ProfilePicture != null) View.ProfilePicture.texture = texture; });

      if (!View.Invitable)
      {
        try
        {
          // The direct cast throws for items that are not FriendHelper, and the empty catch then
          // leaves the button as it was.
          var helper = (FriendHelper) View.Item;
          if (helper != null)
            View.SendButton.interactable = !helper.IsSendZL;
        }
        catch (Exception) { }
      }

      // Both button texts come from the localization service by key.
      View.InviteButtonText.text = LocalizationService._("Davet Et");
      View.SendButtonText.text = LocalizationService._("ZL Gönder");
    }

    private void OnInviteButtonClicked()
    {
      PlayAudio.Dispatch(Sounds.Instance.Click, 1);

      if (!FB.IsInitialized || !FB.IsLoggedIn)
        return;

      if (string.IsNullOrEmpty(View.Item.Id))
        return;

      var message = "Haydi Pişti oynamaya";
      var to      = new List<string> { View.Item.Id };
      FB.AppRequest(message,
                    to,
                    null,
                    null,
                    null,
                    string.Empty,
                    string.Empty);
    }

    private void OnSendButtonClicked()
    {
      try
      {
        var helper = (FriendHelper) View.Item;
        if (helper != null)
          helper.IsSendZL = true;
      }
      catch (Exception) { }

      View.SendButton.interactable = false;
      FriendsService.SendZL(View.Item.Id);
      PlayAudio.Dispatch(Sounds.Instance.Click, 1);
    }
  }
}
