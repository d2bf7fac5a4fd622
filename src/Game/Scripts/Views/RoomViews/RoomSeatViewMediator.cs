/*
 * Fills one seat slot from the seat set on RoomSeatView and makes free seats clickable to join the
 * game there. Each seat change resets the user and loaded photo, shows the occupant's name and a
 * gender-based default picture, and rewires the click handler. The photo itself is requested from
 * ProfilePictureService only while the lazy loader reports the slot visible. OnLazyUIElement
 * records that visibility and swaps between the loaded photo and the default.
 */
using System;
using Assets.Core.AudioService.Signals;
using Assets.Core.LazyLoadingService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.ProfilePictureService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;
using Sfs2X.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.RoomViews
{
    class RoomSeatViewMediator : Mediator, ILazyUIElement
    {
        [Inject]
        public RoomSeatView View { get; set; }

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }

        [Inject]
        public IRoomService RoomService { get; set; }

        [Inject]
        public IProfilePictureService ProfilePictureService { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        IPromise<Texture2D> _promise;
        User _user;
        bool _visible;

        Texture2D _texture;
        Texture2D _defaultPicture;

        public override void OnRegister()
        {
            // Until a user sits down the male default is used. OnSeatUpdated later replaces it by
            // gender, and OnLazyUIElement shows it whenever the slot is hidden.
            _defaultPicture = View.DefaultProfilePicture;

            View.OnSeatUpdated.AddListener(OnSeatUpdated);
        }

        void OnSeatUpdated()
        {
            // A null seat leaves the slot's previous name, picture and click handler untouched.
            if (View.Seat == null) return;

            _user = null;
            // The loaded photo may be a former occupant's; it is loaded again when next needed.
            _texture = null;
            var standUp = false;
            if (View.Seat.UserId != null)
            {
                // A user id containing "_R" is handled like an empty seat: no name or picture is
                // shown and the slot stays clickable.
                standUp = View.Seat.UserId.IndexOf("_R", StringComparison.Ordinal) > -1;

                if (!standUp)
                {
                    // The user is looked up among those the client already knows. If it is absent
                    // there, the seat's own data is turned into a User instead.
                    _user = SmartFoxService.Client.UserManager.GetUserByName(View.Seat.UserId);
                    if (_user == null) _user = View.Seat.GetAsUser();

                    View.NameText.text = UserHelper.ScreenName(_user);

                    // Gender "f" in any letter case picks the female default, and any other value
                    // picks the regular one.
                    _defaultPicture = UserHelper.Gender(_user).ToLower() == "f" ? View.DefaultProfilePictureFemale : View.DefaultProfilePicture;
                    View.ProfilePicture.texture = _defaultPicture;

                    if (_visible) LoadProfileImage();
                }
            }

            var button = GetComponent<Button>();
            if (button != null)
            {
                // Removing first keeps the handler from being added twice across repeated seat
                // updates. Only empty or "_R" seats get it back.
                button.onClick.RemoveListener(OnClicked);
                if (View.Seat.UserId == null || standUp)
                {
                    button.onClick.AddListener(OnClicked);
                }
            }

            View.NameText.gameObject.SetActive(View.Seat.UserId != null && !standUp);
            View.ProfilePicture.gameObject.SetActive(View.Seat.UserId != null && !standUp);
        }

        void LoadProfileImage()
        {
            if (!_visible) return;
            // Listeners of an earlier request are dropped so a late reply for a former occupant
            // cannot overwrite the current picture.
            if (_promise != null) _promise.RemoveAllListeners();

            _promise = ProfilePictureService.Load(_user).Then(texture =>
            {
                _texture = texture;
                // The reply may come after the view is gone, hence the null checks.
                if (View != null && View.ProfilePicture != null)
                    View.ProfilePicture.texture = _texture;
            });
        }

        void OnClicked()
        {
            ViewManagerService.Get<Views.LoadingView>();

            // Joins at this slot's seat Id, unlike spectating from the room list, which passes -1.
            RoomService.JoinGame(View.Seat.Room, View.Seat.Id);

            PlayAudio.Dispatch(Sounds.Instance.Click);
        }

        /// <summary>
        /// Called by the lazy loader; the photo is requested the first time the slot becomes
        /// visible and again when it shows with no photo loaded (e.g. a user sat down while it was
        /// hidden); other visibility changes just swap textures.
        /// </summary>
        public void OnLazyUIElement(bool visible, bool firstTime)
        {
            _visible = visible;
            if (visible && (firstTime || _texture == null)) LoadProfileImage();

            View.ProfilePicture.texture = visible ? (_texture ?? _defaultPicture) : _defaultPicture;
        }

        public override void OnRemove()
        {
            // Drops the pending photo callback so it no longer touches this slot after removal.
            if (_promise != null) _promise.RemoveAllListeners();
        }
    }
}
