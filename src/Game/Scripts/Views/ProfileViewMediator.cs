/*
 * Runs the profile popup for one server user. On registration it wires the buttons and signals,
 * shows a loading view in place of the popup, and fills the header from the user's variables. Each
 * later variable update for that same user clears the stats and requests the profile again, and
 * the promise callback fills the stats and the friend and block labels. The cached profile `_vo`
 * feeds the block and friend handlers. The two promises are detached in OnRemove so that late
 * callbacks stop reaching this mediator. `_pictureLoaded` decides when the enlarged picture may
 * open.
 */
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.RoutineRunnerService.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.ProfilePictureService.Services.Interfaces;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.VOs;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.Game.Scripts.Utils;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.Game.Scripts.Views.ProfileViews;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;
using DG.Tweening;
using Sfs2X.Core;
using Sfs2X.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views
{
    class ProfileViewMediator : Mediator
    {
        /// <summary>
        /// Holds the pending profile request. Each new request replaces it, and the old one first
        /// has its listeners removed, so only the newest result reaches OnProfileLoaded.
        /// </summary>
        IPromise<UserProfileVO> _promise;
        /// <summary>
        /// Assigned once, on the first variable update. From then on its non-null value stops later
        /// updates from loading the picture again.
        /// </summary>
        IPromise<Texture2D> _picturePromise;

        /// <summary>
        /// Becomes true only inside the picture callback. OnProfilePictureClicked will not open the
        /// enlarged picture before that.
        /// </summary>
        bool _pictureLoaded;
        /// <summary>
        /// Null until the first OnProfileLoaded. The block and friend handlers read IsBlocked and
        /// IsFriend from it.
        /// </summary>
        UserProfileVO _vo;

        [Inject] public ProfileView View { get; set; }
        [Inject] public IViewManagerService ViewManagerService { get; set; }
        [Inject] public ShowAlertSignal ShowAlert { get; set; }
        [Inject] public IProfilePictureService ProfilePictureService { get; set; }
        [Inject] public ISmartFoxService SmartFoxService { get; set; }
        [Inject] public SmartFoxUserVariablesUpdateSignal SmartFoxUserVariablesUpdate { get; set; }
        [Inject] public IRoutineRunnerService RoutineRunnerService { get; set; }
        [Inject] public IUserProfileService UserProfileService { get; set; }
        [Inject] public UserBlockedSignal UserBlocked { get; set; }
        [Inject] public ILocalizationService LocalizationService { get; set; }
        [Inject] public VIPStatusReceivedSignal VIPStatusReceived { get; set; }
        [Inject] public PlayAudioSignal PlayAudio { get; set; }

        public override void OnRegister()
        {
            // With no user there is nothing to show, so the view is destroyed at once and no
            // listeners or buttons are wired.
            if (View.User == null)
            {
                ViewManagerService.Destroy(View);
                return;
            }

            UserBlocked.AddListener(OnUserBlocked);
            // AddOnce means this handler runs for at most one VIP status dispatch.
            VIPStatusReceived.AddOnce(OnVIPStatusReceived);

            View.OverlayButton.onClick.AddListener(OnCloseButtonClicked);
            View.CloseButton.onClick.AddListener(OnCloseButtonClicked);
            View.ReportButton.onClick.AddListener(OnReportButtonClicked);
            View.BlockButton.onClick.AddListener(OnBlockButtonClicked);
            View.AddFriendButton.onClick.AddListener(OnAddFriendButtonClicked);
            View.ChatButton.onClick.AddListener(OnChatButtonClicked);
            
            // The gift button is disabled here and nothing in this mediator enables it.
            View.SendGiftButton.interactable = false;

            // On the local user's own profile, block, report, friend and chat are all disabled.
            View.BlockButton.interactable = !SmartFoxService.IsItMe(View.User);
            View.ReportButton.interactable = !SmartFoxService.IsItMe(View.User);
            View.AddFriendButton.interactable = !SmartFoxService.IsItMe(View.User);
            View.ChatButton.interactable = !SmartFoxService.IsItMe(View.User);

            View.ProfilePictureButton.onClick.AddListener(OnProfilePictureClicked);
            View.ProfilePictureOverlay.onClick.AddListener(OnProfilePictureOverlayClicked);

            // The alert starts hidden, and its alpha is reset to 1 so a later fade begins from
            // full opacity.
            View.ProfilePictureAlert.gameObject.SetActive(false);
            View.ProfilePictureAlert.GetComponent<CanvasGroup>().alpha = 1;

            // Called directly so the popup opens with the enlarged picture and its overlay hidden.
            // It also plays the click sound.
            OnProfilePictureOverlayClicked();

            // The loading view stays up and the popup stays hidden until data arrives.
            // OnSmartFoxUserVariablesUpdate and OnProfileLoaded both reverse this.
            ViewManagerService.Get<LoadingView>();
            View.gameObject.SetActive(false);

            View.VIPText.text = LocalizationService._("VİP ÜYE");
            View.WinCountLabel.text = LocalizationService._("Kazandığı Oyun");
            View.TotalGameCountLabel.text = LocalizationService._("Toplam Oyun Sayısı");
            View.SuccessAvarageLabel.text = LocalizationService._("Başarı Oranı");
            View.PotCountLabel.text = LocalizationService._("Kırdığı Çanak Sayısı");
            View.BiggestPotLabel.text = LocalizationService._("Kırdığı En Büyük Çanak");
            View.SendGiftButtonText.text = LocalizationService._("Hediye Gönder");
            View.ChatButtonText.text = LocalizationService._("Sohbet Et");
            View.ReportButtonText.text = LocalizationService._("Ş");
            View.LevelLabel.text = LocalizationService._("Seviye");
            View.FriendsCountLabel.text = LocalizationService._("Arkadaş Sayısı");
            View.CountryLabel.text = LocalizationService._("Ülke");
            View.CloseButtonText.text = LocalizationService._("Kapat");

            View.ProfilePictureAlertText.text = LocalizationService._("VIP Üyelik gerekli");

            // VIPOwnInfo is shown only after a VIP status reply, and only the local user's own
            // profile requests one.
            View.VIPOwnInfo.SetActive(false);
            if (SmartFoxService.IsItMe(View.User))
            {
                // The reply arrives through VIPStatusReceived and is handled by
                // OnVIPStatusReceived.
                UserProfileService.RequestVIPStatus();
            }

            SmartFoxUserVariablesUpdate.AddListener(OnSmartFoxUserVariablesUpdate);
            // Called once directly with the current user, with keys and event left null. This
            // starts the header text, the picture load and the profile request without waiting for
            // a server update.
            OnSmartFoxUserVariablesUpdate(View.User);

            View.AdminPanelButtonText.text = LocalizationService._("Yönet");
            // The admin button is visible only when the local user is an OP and is allowed to
            // modify this user.
            View.AdminPanelButton.gameObject.SetActive(PrivilegeCapabilities.IsOP(this.SmartFoxService.Me) && PrivilegeCapabilities.CanModifyUser(this.SmartFoxService.Me, View.User));
            View.AdminPanelButton.onClick.AddListener(OnAdminPanelButtonClicked);
        }

        private void OnAdminPanelButtonClicked()
        {
            PlayAudio.Dispatch(Sounds.Instance.Click);
                        
            // The OP check is repeated at click time. If the prefab is missing or the local user
            // is no longer an OP, the button is hidden and no panel is created.
            if(View.AdminPanelPrefab == null || !PrivilegeCapabilities.IsOP(this.SmartFoxService.Me) )
            {
                View.AdminPanelButton.gameObject.SetActive(false);
                return;
            }

            var canvas = GameObject.Instantiate(View.AdminPanelPrefab);
            // Passing false to SetParent keeps the prefab's local layout relative to the profile
            // view instead of its world position.
            canvas.GetComponent<RectTransform>().SetParent(View.GetComponent<RectTransform>(), false);
            // The panel is given the user it acts on.
            canvas.GetComponent<ProfileAdminPanelView>().User = View.User;
        }

        private void OnVIPStatusReceived(VIPStatusVO vo)
        {
            // Unity's null check guards against the reply arriving after the view was destroyed.
            if (View == null || View.gameObject == null)
            {
                return;
            }
            View.VIPTimeLeftText.text = LocalizationService._("VİP Üyelik Bitiş Tarihi: {0}", vo.Date);
            View.VIPOwnInfo.SetActive(vo.Status);
        }

        private void OnUserBlocked(string id, int type)
        {
            // The signal fires for block changes on any user, so changes for other users are
            // ignored.
            if (id != View.User.Name)
                return;

            // Stores the new block type on the cached profile, then relabels the block button from
            // the IsBlocked value derived from it.
            _vo.BlockType = type;
            View.BlockButtonText.text = _vo.IsBlocked ? LocalizationService._("Engeli Aç") : LocalizationService._("Engelle");
        }

        private void OnProfileLoaded(UserProfileVO vo)
        {
            // Cached so the block and friend handlers can read the current state.
            _vo = vo;
            View.WinCountText.text = _vo.WonGames.ToCasual();
            View.TotalGameCountText.text = _vo.PlayedGames.ToCasual();
            // The success rate is rounded up. For example, 7 wins out of 9 games gives 77.78,
            // shown as "%78". With zero games played it shows "%0", so there is no division by
            // zero.
            View.SuccessAvarageText.text = "%" + (_vo.PlayedGames > 0 ? Mathf.CeilToInt((_vo.WonGames * 100f) / _vo.PlayedGames) : 0);
            View.PotCountText.text = _vo.CanakCount.ToCasual();
            View.BiggestPotText.text = _vo.HighestCanak.ToCasual();
            View.LevelText.text = _vo.Level.ToString();
            View.FriendCountText.text = _vo.FriendsCount.ToCasual();
            View.CountryText.text = _vo.Country;

            View.AddFriendButtonText.text = _vo.IsFriend ? LocalizationService._("Arkadaşı Sil") : LocalizationService._("Arkadaş Ekle");
            View.BlockButtonText.text = _vo.IsBlocked ? LocalizationService._("Engeli Aç") : LocalizationService._("Engelle");

            // Only block and friend are enabled again here, because each variable update disabled
            // them while the profile was loading.
            View.BlockButton.interactable = !SmartFoxService.IsItMe(View.User);
            View.AddFriendButton.interactable = !SmartFoxService.IsItMe(View.User);

            ViewManagerService.Destroy<LoadingView>();
            View.gameObject.SetActive(true);
        }

        private void OnSmartFoxUserVariablesUpdate(User user, string[] keys = null, BaseEvent e = null)
        {
            // The update signal is shared by all users, so events are matched on Name.
            if (View.User.Name != user.Name)
                return;

            // The view keeps the newer User object, so later reads see the current variables.
            View.User = user;

            View.UsernameText.text = UserHelper.ScreenName(View.User);
            View.ChipsText.text = UserHelper.Points(View.User).ToCasual();
            View.VIPInfo.SetActive(UserHelper.IsVIP(View.User));

            // The picture is loaded only once per mediator, however many variable updates arrive.
            if (_picturePromise == null)
            {
                _picturePromise = ProfilePictureService.Load(View.User).Then(texture =>
                {
                    // The texture can arrive after the view has been destroyed.
                    if (View == null || View.gameObject == null)
                    {
                        return;
                    }
                    _pictureLoaded = true;
                    View.ProfilePicture.texture = texture;
                    View.ProfilePicture.gameObject.SetActive(true);

                    var w = texture.width;
                    var h = texture.height;

                    // Textures narrower than 500 are scaled to a width of 500, keeping the aspect
                    // ratio. For example, 250x400 gives h = 400*500/250 = 800 and w = 500. Integer
                    // division truncates, and wider textures keep their native size.
                    if (w < 500)
                    {
                        h = (h * 500) / w;
                        w = 500;
                    }

                    View.ProfilePictureBig.texture = texture;
                    View.ProfilePictureBig.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
                });
            }

            // Old stats are blanked until the fresh profile arrives.
            View.WinCountText.text = string.Empty;
            View.TotalGameCountText.text = string.Empty;
            View.SuccessAvarageText.text = string.Empty;
            View.PotCountText.text = string.Empty;
            View.BiggestPotText.text = string.Empty;
            View.LevelText.text = string.Empty;
            View.FriendCountText.text = string.Empty;
            View.CountryText.text = string.Empty;

            // Friend and block are disabled and reset to their default labels until
            // OnProfileLoaded enables them again with labels that match the new profile.
            View.AddFriendButton.interactable = false;
            View.AddFriendButtonText.text = LocalizationService._("Arkadaş Ekle");
            View.BlockButton.interactable = false;
            View.BlockButtonText.text = LocalizationService._("Engelle");
            

            // The popup appears at once with the header data, and the stats fill in later.
            ViewManagerService.Destroy<LoadingView>();
            View.gameObject.SetActive(true);

            // Every variable update triggers a fresh profile request; the earlier promise is
            // detached and replaced.
            if (_promise != null)
            {
                _promise.RemoveAllListeners();
            }
            _promise = UserProfileService.Get(View.User).Then(OnProfileLoaded);
        }

        private void OnCloseButtonClicked()
        {
            ViewManagerService.Destroy(View);
            PlayAudio.Dispatch(Sounds.Instance.Click);
        }

        private void OnReportButtonClicked()
        {
            ViewManagerService.Create<ReportView>();
            PlayAudio.Dispatch(Sounds.Instance.Click);
        }

        private void OnProfilePictureClicked()
        {
            PlayAudio.Dispatch(Sounds.Instance.Click);
            // Viewers without VIP get a floating alert instead of the enlarged picture.
            if (!UserHelper.IsVIP(this.SmartFoxService.Me))
            {
                // The button stays disabled during the animation so repeated clicks cannot start
                // overlapping tweens. OnComplete enables it again.
                View.ProfilePictureButton.interactable = false;
                var alertPosition = View.ProfilePictureAlert.GetComponent<RectTransform>().anchoredPosition;
                // Resetting y to 0 makes every alert start from the same spot before it slides up
                // to 100.
                alertPosition.y = 0f;
                View.ProfilePictureAlert.anchoredPosition = alertPosition;
                View.ProfilePictureAlert.GetComponent<CanvasGroup>().alpha = 1.0f;
                View.ProfilePictureAlert.gameObject.SetActive(true);
                // The fade starts after 0.75 s and lasts 0.7 s, ending at 1.45 s. That is just
                // before the 1.5 s slide completes and hides the alert.
                View.ProfilePictureAlert.GetComponent<CanvasGroup>().DOFade(0f, 0.7f).SetDelay(0.75f);
                View.ProfilePictureAlert.DOAnchorPosY(100f, 1.5f).OnComplete(()=> {
                    View.ProfilePictureButton.interactable = true;
                    View.ProfilePictureAlert.gameObject.SetActive(false);
                });
                return;
            }
            else
            {
                // A VIP viewer clicking while the picture is still loading gets only the click
                // sound.
                if(!_pictureLoaded)
                {
                    return;
                }
            }
            View.ProfilePictureOverlay.gameObject.SetActive(true);
            View.ProfilePictureBig.gameObject.SetActive(true);
        }

        private void OnProfilePictureOverlayClicked()
        {
            View.ProfilePictureOverlay.gameObject.SetActive(false);
            View.ProfilePictureBig.gameObject.SetActive(false);
            PlayAudio.Dispatch(Sounds.Instance.Click);
        }

        private void OnBlockButtonClicked()
        {
            var question = LocalizationService._("{0} isimli kişiyi engellemek istediğinize emin misiniz?", UserHelper.ScreenName(View.User));
            // The question is chosen from the cached block state.
            if (_vo.IsBlocked)
                question = LocalizationService._("{0} isimli kişinin engelini kaldırmak istediğinize emin misiniz?", UserHelper.ScreenName(View.User));
                
            ShowAlert.Dispatch(new AlertVO
            {
                Text = question,
                Buttons = new[]
                {
                    new AlertButtonVO
                    {
                        Color = AlertButtonVO.AlertButtonColor.Green,
                        Text = LocalizationService._("EVET"),
                        OnClicked = () =>
                        {
                            // Yes sends the opposite of the cached state. The label changes only
                            // when OnUserBlocked later fires for this user.
                            UserProfileService.Block(View.User, !_vo.IsBlocked);
                        }
                    },
                    new AlertButtonVO
                    {
                        Color = AlertButtonVO.AlertButtonColor.Red,
                        Text = LocalizationService._("HAYIR")
                    }
                }
            });
            PlayAudio.Dispatch(Sounds.Instance.Click);
        }

        private void OnAddFriendButtonClicked()
        {
            PlayAudio.Dispatch(Sounds.Instance.Click);
            // Friend actions are limited to VIP local users. Everyone else is offered a purchase
            // instead.
            if (!UserHelper.IsVIP(this.SmartFoxService.Me))
            {
                ShowAlert.Dispatch(new AlertVO
                {
                    Text = LocalizationService._("Bu özelliği kullanabilmek için VIP üyelik satın almalısınız."),
                    Buttons = new[]
                    {
                        new AlertButtonVO
                        {
                            Color = AlertButtonVO.AlertButtonColor.Red,
                            Text = LocalizationService._("KAPAT"),
                        },
                        new AlertButtonVO
                        {
                            Color = AlertButtonVO.AlertButtonColor.Green,
                            Text = LocalizationService._("SATIN AL"),
                            OnClicked = () =>
                            {
                                ViewManagerService.Create<PurchaseView>();
                            }
                        }
                    }
                });

                return;
            }

            var question = LocalizationService._("{0} isimli kişiyi arkadaş olarak eklemek istediğinize emin misiniz?", UserHelper.ScreenName(View.User));
            if (_vo.IsFriend)
                question = LocalizationService._("{0} isimli kişiyi arkadaşlıktan çıkarmak istediğinize emin misiniz?", UserHelper.ScreenName(View.User));

            ShowAlert.Dispatch(new AlertVO
            {
                Text = question,
                Buttons = new []
                {
                    new AlertButtonVO
                    {
                        Color = AlertButtonVO.AlertButtonColor.Green,
                        Text = LocalizationService._("EVET"),
                        OnClicked = () =>
                        {
                            // After the add or remove request, the profile is requested again and
                            // any earlier promise is detached, so the button label follows the
                            // updated friend state.
                            UserProfileService.AddFriend(View.User, !_vo.IsFriend);
                            if (_promise != null)
                            {
                                _promise.RemoveAllListeners();
                            }
                            _promise = UserProfileService.Get(View.User).Then(OnProfileLoaded);
                        }
                    },
                    new AlertButtonVO
                    {
                        Color = AlertButtonVO.AlertButtonColor.Red,
                        Text = LocalizationService._("HAYIR")
                    }
                }
            });
        }

        private void OnChatButtonClicked()
        {
            // The profile view is destroyed first, then the private chat view is fetched and
            // opened with this user.
            ViewManagerService.Destroy(View);
            ViewManagerService.Get<PrivateChatView>().OpenWithUser(View.User);
            PlayAudio.Dispatch(Sounds.Instance.Click);
        }

        /// <summary>
        /// Detaches both promises so their callbacks no longer reach this mediator, then removes
        /// the three signal listeners added in OnRegister.
        /// </summary>
        public override void OnRemove()
        {
            if (_promise != null)
            {
                _promise.RemoveAllListeners();
            }

            if (_picturePromise != null)
            {
                _picturePromise.RemoveAllListeners();
            }

            UserBlocked.RemoveListener(OnUserBlocked);
            SmartFoxUserVariablesUpdate.RemoveListener(OnSmartFoxUserVariablesUpdate);
            VIPStatusReceived.RemoveListener(OnVIPStatusReceived);
        }
    }
}
