/*
 * Fills one friends row when it is registered: it picks the background, shows the name, and shows
 * the invite button for invitable entries or the send button for existing friends. The profile
 * picture loads asynchronously, by id and photo for friends and by photo URL alone for invitable
 * entries. For friends, the send button starts disabled when the item is a FriendHelper already
 * marked as sent, and pressing it marks the helper, disables the button and asks the service to
 * send to that id.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Game.Scripts.ProfilePictureService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;

namespace Assets.Game.Scripts.Views.FriendsViews
{
    internal class FriendsListItemViewMediator : Mediator
    {
        [Inject]
        public FriendsListItemView View { get; set; }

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
            View.GetComponent<Image>().sprite = View.UseBackground1 ? View.Background1 : View.Background2;
            View.NameText.text = View.Item.ScreenName;
            View.InviteButton.onClick.AddListener(OnInviteButtonClicked);
            View.SendButton.onClick.AddListener(OnSendButtonClicked);
            View.InviteButton.gameObject.SetActive(View.Invitable);
            View.SendButton.gameObject.SetActive(!View.Invitable);
            if (!View.Invitable)
                ProfilePictureService.Load(View.Item.Id, View.Item.Photo).Then((texture =>
                {
                    // The load can finish after the row is destroyed, so the texture is applied
                    // only while the view and its image still exist; Unity's overloaded comparison
                    // also treats destroyed objects as null.
                    if (!(View != null) || !(View.ProfilePicture != null))
                        return;
                    View.ProfilePicture.texture = texture;
                }));
            else
                ProfilePictureService.Load(View.Item.Photo).Then((texture =>
                {
                    if (!(View != null) || !(View.ProfilePicture != null))
                        return;
                    View.ProfilePicture.texture = texture;
                }));
            if (!View.Invitable)
            {
                FriendHelper friendHelper;
                // An item that is not a FriendHelper throws on the cast and is treated as null,
                // leaving the button's interactable state unchanged.
                try
                {
                    friendHelper = (FriendHelper)View.Item;
                }
                catch (Exception)
                {
                    friendHelper = null;
                }

                if (friendHelper != null)
                    View.SendButton.interactable = !friendHelper.IsSendZL;
            }
            View.InviteButtonText.text = LocalizationService._("Davet Et");
            View.SendButtonText.text = LocalizationService._("ZL Gönder");
        }

        private void OnInviteButtonClicked()
        {
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
            // An invite goes only to a non-empty id and only when the SDK is initialized and
            // logged in; the click sound plays either way.
            if (!FB.IsInitialized || !FB.IsLoggedIn || string.IsNullOrEmpty(View.Item.Id))
                return;
            FB.AppRequest("Haydi Pişti oynamaya", new List<string>()
            {
                View.Item.Id
            });
        }

        private void OnSendButtonClicked()
        {
            FriendHelper friendHelper;
            try
            {
                friendHelper = (FriendHelper)View.Item;
            }
            catch (Exception)
            {
                friendHelper = null;
            }

            // Marking the helper means a later row built from the same object starts with its
            // button disabled through the check in OnRegister.
            if (friendHelper != null)
                friendHelper.IsSendZL = true;
            View.SendButton.interactable = false;
            FriendsService.SendZL(View.Item.Id);
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }
    }
}
