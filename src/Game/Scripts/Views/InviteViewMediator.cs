/*
 * Builds the list of users in the current room who can be invited to the current game, and sends
 * an invitation when an item's button is pressed. OnRegister sorts the room's users, skips some of
 * them, and creates one item per remaining user showing name and points, with the picture filled
 * in when it loads. The close button destroys the view.
 */
using System;
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.ProfilePictureService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Utils;
using Assets.Game.Scripts.Views.InviteViews;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Sfs2X.Entities;
using UnityEngine;

namespace Assets.Game.Scripts.Views
{
    class InviteViewMediator : Mediator
    {
        [Inject] public InviteView View { get; set; }
        [Inject] public IViewManagerService ViewManagerService { get; set; }
        [Inject] public ISmartFoxService SmartFoxService { get; set; }
        [Inject] public IRoomService RoomService { get; set; }
        [Inject] public IProfilePictureService ProfilePictureService { get; set; }
        [Inject] public ILocalizationService LocalizationService { get; set; }
        [Inject] public PlayAudioSignal PlayAudio { get; set; }

        public override void OnRegister()
        {
            this.View.CloseButton.onClick.AddListener(OnCloseButtonClicked);
            var users = RoomService.CurrentRoom.UserList;

            var cultureTr = new System.Globalization.CultureInfo("tr-TR");
            // Privilege counts only when either user has PrivilegeId 3 or more: 3 maps to 999 and
            // so comes first, then higher privileges descending, e.g. 5 before 4, all ahead of
            // users below 3. Equal privileges, and any two users below 3, sort by screen name,
            // ignoring case, under Turkish culture rules.
            users.Sort(delegate (User a, User b)
            {
                if (a.PrivilegeId >= 3 || b.PrivilegeId >= 3)
                {
                    if (a.PrivilegeId == b.PrivilegeId)
                    {
                        return string.Compare(UserHelper.ScreenName(a), UserHelper.ScreenName(b), true, cultureTr);
                    }
                    else
                    {
                        int aValue = a.PrivilegeId == 3 ? 999 : a.PrivilegeId;
                        int bValue = b.PrivilegeId == 3 ? 999 : b.PrivilegeId;
                        return aValue.CompareTo(bValue) * -1;
                    }
                }

                return string.Compare(UserHelper.ScreenName(a), UserHelper.ScreenName(b), true, cultureTr);
            });
            foreach (var user in users)
            {
                // Skips the local user and anyone with a room number above zero.
                if (SmartFoxService.IsItMe(user) || UserHelper.RoomNo(user) > 0) continue;

                var hidden = false;

                // Users without settings data stay listed; with data, only Visible equal to 1
                // keeps them.
                var settings = new UserSettingsHelper(user);
                if (settings.Data != null)
                {
                    hidden = settings.Visible != 1;
                }

                if (hidden) continue;

                var item = GameObject.Instantiate(View.InviteUserItemPrefab);
                // Passing false keeps the prefab's local layout rather than its world position
                // when it joins the scroll content.
                item.transform.SetParent(View.Scroller.content, false);

                // Create item object
                var itemObject = item.GetComponent<InviteUserItemView>();
                itemObject.UsernameText.text = UserHelper.ScreenName(user);
                itemObject.ChipsText.text = UserHelper.Points(user).ToCasual();

                // Load picture
                ProfilePictureService.Load(user).Then(delegate (Texture2D texture) {
                    // The picture can arrive after the view is closed, so the item is checked
                    // before its texture is set.
                    if (itemObject != null && itemObject.gameObject != null && itemObject.ProfilePicture != null)
                    {
                        itemObject.ProfilePicture.texture = texture;
                    }
                });

                var invitedUser = user;
                itemObject.InviteButton.onClick.AddListener(() => OnInviteButtonClicked(itemObject, invitedUser));
                itemObject.InviteButtonText.text = LocalizationService._("Davet Et");
            }
        }

        void OnInviteButtonClicked(InviteUserItemView item, User user)
        {
            // Disabling the button lets each user be invited once per opening of the list; the
            // invitation goes to the current game, not the room the list came from.
            item.InviteButton.interactable = false;
            RoomService.InviteToGame(RoomService.CurrentGame, user);
            PlayAudio.Dispatch(Sounds.Instance.Click, 1);
        }

        void OnCloseButtonClicked()
        {
            ViewManagerService.Destroy(View);
            PlayAudio.Dispatch(Sounds.Instance.Click, 1);
        }

        public override void OnRemove()
        {
        }
    }
}
