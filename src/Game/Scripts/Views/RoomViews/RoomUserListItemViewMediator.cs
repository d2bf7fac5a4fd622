/*
 * Keeps one user row in step with that user's variables and opens their profile when the row is
 * clicked. OnRegister subscribes to user variable updates, then runs the update handler once with
 * the row's own user to fill it. Each update refreshes the name, chips, room number, background
 * and icon. The profile photo is requested at most once per row, and only while the lazy loader
 * reports the row visible.
 */
using Assets.Core.AudioService.Signals;
using Assets.Core.LazyLoadingService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.ProfilePictureService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.Game.Scripts.Utils;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.RoomViews
{
    class RoomUserListItemViewMediator : Mediator, ILazyUIElement
    {
        [Inject]
        public RoomUserListItemView View { get; set; }

        [Inject]
        public IProfilePictureService ProfilePictureService { get; set; }

        [Inject]
        public SmartFoxUserVariablesUpdateSignal SmartFoxUserVariablesUpdate { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        IPromise<Texture2D> _promise;
        bool _visible;
        Texture2D _texture;

        public override void OnRegister()
        {
            SmartFoxUserVariablesUpdate.AddListener(OnSmartFoxUserVariablesUpdate);

            // Passing the row's own user makes the name check pass. The keys and event are not
            // read by the handler.
            OnSmartFoxUserVariablesUpdate(View.User, null, null);

            View.GetComponent<Button>().onClick.AddListener(OnClicked);
        }

        void OnClicked()
        {
            var profileView = ViewManagerService.Create<ProfileView>();
            profileView.User = View.User;

            PlayAudio.Dispatch(Sounds.Instance.Click);
        }

        void OnSmartFoxUserVariablesUpdate(User user, string[] keys, BaseEvent e)
        {
            // Every user's updates reach every row, so rows match by Name and then keep the newer
            // User object.
            if (View.User.Name != user.Name) return;
            View.User = user;

            View.UsernameText.text = UserHelper.ScreenName(View.User);
            View.ChipsText.text = UserHelper.Points(View.User).ToCasual();

            var roomNo = UserHelper.RoomNo(View.User);
            // Zero or less means the user is in no game, so the game number box is hidden.
            if (roomNo > 0)
            {
                View.GameContainer.SetActive(true);
                View.GameNumberText.text = UserHelper.RoomNo(View.User).ToString();
            }
            else
            {
                View.GameContainer.SetActive(false);
            }

            // Background and icon are reset first so that a user without VIP status or privilege
            // gets the plain look again.
            View.Icon.gameObject.SetActive(false);
            View.GetComponent<Image>().sprite = View.UserNormal;

            if (UserHelper.IsVIP(View.User))
            {
                View.GetComponent<Image>().sprite = UserHelper.Gender(View.User).ToLower() == "f" ? View.UserVipFemale : View.UserVipMale;
                View.Icon.sprite = UserHelper.Gender(View.User).ToLower() == "f" ? View.UserVipFemaleIcon : View.UserVipMaleIcon;
                View.Icon.SetNativeSize();
                View.Icon.GetComponent<RectTransform>().anchoredPosition = new Vector2(-15, 0);
                View.Icon.gameObject.SetActive(true);
            }

            // A privilege icon, when one exists for the id, replaces the VIP icon and sits at
            // offset 0 instead of -15. Ids outside the array or with a null entry keep the VIP
            // icon or none.
            if (View.User.PrivilegeId >= 0 && View.User.PrivilegeId < View.PrivilegeIcons.Length && View.PrivilegeIcons[View.User.PrivilegeId] != null)
            {
                View.Icon.sprite = View.PrivilegeIcons[View.User.PrivilegeId];
                View.Icon.SetNativeSize();
                View.Icon.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                View.Icon.gameObject.SetActive(true);
            }
            
            if (_visible) LoadProfileImage();
        }

        void LoadProfileImage()
        {
            // Once a request exists no other is made, so later updates keep the first photo.
            if (_promise != null) return;

            _promise = ProfilePictureService.Load(View.User).Then(texture =>
            {
                _texture = texture;
                if (View != null && View.ProfilePictureRawImage != null)
                    View.ProfilePictureRawImage.texture = _visible ? _texture : View.DefaultProfilePicture;
            });
        }

        public void OnLazyUIElement(bool visible, bool firstTime)
        {
            _visible = visible;
            // Only the first visible report starts a load. Later ones reuse _texture, falling back
            // to the default while it is null.
            if (firstTime && visible) LoadProfileImage();

            View.ProfilePictureRawImage.texture = _visible ? (_texture ?? View.DefaultProfilePicture) : View.DefaultProfilePicture;
        }

        public override void OnRemove()
        {
            SmartFoxUserVariablesUpdate.RemoveListener(OnSmartFoxUserVariablesUpdate);

            if (_promise != null) _promise.RemoveAllListeners();
        }
    }
}
