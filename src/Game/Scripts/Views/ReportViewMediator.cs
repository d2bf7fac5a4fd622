/*
 * Drives a feedback form. On registration it wires the buttons, prefills and locks the e-mail
 * field when the session already has an address, and fills the type dropdown with localized
 * options. It also starts a coroutine that captures the screen into the form's image. Sending
 * checks the fields, shows a loading view and passes the screenshot, e-mail, type and text to
 * ReportService; the promise then closes the form with a thank-you alert or keeps it open with an
 * error alert. The two native edit boxes are hidden while the dropdown or an alert is up, and
 * Update shows them again.
 */
using System.Collections;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.RoutineRunnerService.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.ReportService.Services.Interfaces;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views.AlertViews;

namespace Assets.Game.Scripts.Views
{
    using StrangeIoC.scripts.strange.extensions.mediation.impl;
    using StrangeIoC.scripts.strange.extensions.injector;
    
    using Core.AudioService.Signals;
    using TMPro;
    using UIExtensions;
    using UnityEngine;
    using UnityEngine.UI;
    
    internal class ReportViewMediator : Mediator
    {
        /// <summary>
        /// False while ActivateNativeEditBox(false) has hidden the edit boxes; Update then uses any
        /// left mouse press to show them again.
        /// </summary>
        bool _nativeEditBoxActive = true;
        /// <summary>
        /// True while Update still has to show the edit boxes once the dropdown's list is gone. It
        /// starts true, so the first Update with the list closed shows them.
        /// </summary>
        bool _fixNativeEditBox = true;

        [Inject] public ReportView View { get; set; }
        [Inject] public IViewManagerService ViewManagerService { get; set; }
        [Inject] public ShowAlertSignal ShowAlert { get; set; }
        [Inject] public ISmartFoxService SmartFoxService { get; set; }
        [Inject] public IRoutineRunnerService RoutineRunnerService { get; set; }
        [Inject] public IReportService ReportService { get; set; }
        [Inject] public ILocalizationService LocalizationService { get; set; }
        [Inject] public PlayAudioSignal PlayAudio { get; set; }

        public override void OnRegister()
        {
            View.CloseButton.onClick.AddListener(OnCloseButtonClicked);
            View.SendButton.onClick.AddListener(OnSendButtonClicked);

            View.MailInputField.text = SmartFoxService.Email;
            // The address can only be edited when the session has none; a prefilled address stays
            // locked.
            View.MailInputField.interactable = string.IsNullOrEmpty(View.MailInputField.text);
            
            View.MailInputField.GetComponent<NativeEditBox>().returnPressed += OnReturnPressed;
            View.TextInputField.GetComponent<NativeEditBox>().returnPressed += OnReturnPressed;
            
            // Opening the dropdown hides both native edit boxes; Update brings them back after the
            // list closes or on the next click.
            View.TypeDropdown.GetComponent<UIPointerHandlers>().PointerClick += (UnityEngine.EventSystems.PointerEventData data) =>
            {
                ActivateNativeEditBox(false);
            };
            
            View.TitleText.text = LocalizationService._("ŞİKAYET - ÖNERİ");
            View.SendButtonText.text = LocalizationService._("Gönder");
            
            // The order of these options fixes the indices that OnSendButtonClicked maps to report
            // types; index 0 is a prompt and maps to no type.
            View.TypeDropdown.options.Clear();
            View.TypeDropdown.options.Add(new Dropdown.OptionData { text = LocalizationService._("Seçiniz...") });
            View.TypeDropdown.options.Add(new Dropdown.OptionData { text = LocalizationService._("Şikayet") });
            View.TypeDropdown.options.Add(new Dropdown.OptionData { text = LocalizationService._("Genel") });
            View.TypeDropdown.options.Add(new Dropdown.OptionData { text = LocalizationService._("Oyun Hatası") });
            
            RoutineRunnerService.StartCoroutine(TakeScreenshot());
        }

        private void OnReturnPressed()
        {
            View.MailInputField.GetComponent<NativeEditBox>().SetFocus(false);
            View.TextInputField.GetComponent<NativeEditBox>().SetFocus(false);
        }

        /// <summary>
        /// Called by Unity each frame. Trace: when the list opens, the second check sets
        /// _fixNativeEditBox to true. When the list closes, the ScrollRect lookup returns null, so
        /// the first check clears the flag and shows the boxes, and the second check stays false
        /// until the list opens again.
        /// </summary>
        private void Update()
        {
            if((!_nativeEditBoxActive && Input.GetMouseButtonDown(0)) || (_fixNativeEditBox && View.TypeDropdown.GetComponentInChildren<ScrollRect>() == null))
            {
                _fixNativeEditBox = false;
                ActivateNativeEditBox(true);
            }
            
            if(!_fixNativeEditBox && View.TypeDropdown.GetComponentInChildren<ScrollRect>() != null)
            {
                _fixNativeEditBox = true;
            }
        }

        /// <summary>
        /// Deactivates the form first, so the capture holds what the main camera renders without
        /// the form. The camera is pointed at the render texture, and the explicit Render fills it
        /// before ReadPixels copies the active render texture into a new Texture2D. The form stays
        /// inactive until the texture is set, so its Send button cannot be pressed before a
        /// screenshot exists.
        /// </summary>
        private IEnumerator TakeScreenshot()
        {
            View.gameObject.SetActive(false);
            
            yield return new WaitForEndOfFrame();
            
            var renderTexture = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32);
            renderTexture.useMipMap = false;
            renderTexture.antiAliasing = 2;
            
            RenderTexture.active = renderTexture;
            Camera.main.targetTexture = renderTexture;
            
            yield return new WaitForEndOfFrame();
            Camera.main.Render();
            
            var texture = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
            texture.Apply();
            
            // Resets the camera target and the active render texture before destroying the
            // temporary one, so rendering to the screen resumes.
            Camera.main.targetTexture = null;
            RenderTexture.active = null;
            Destroy(renderTexture);
            
            View.Screenshot.texture = texture;
            
            View.gameObject.SetActive(true);
        }

        private void OnCloseButtonClicked()
        {
            ViewManagerService.Destroy(View);
            PlayAudio.Dispatch(Sounds.Instance.Click);
        }

        private void OnSendButtonClicked()
        {
            PlayAudio.Dispatch(Sounds.Instance.Click);
            
            var screenshot = (Texture2D) View.Screenshot.texture;
            var email = View.MailInputField.text;
            var text = View.TextInputField.text;
            var type = string.Empty;
            
            // Maps the dropdown index to a report type, following the options added in OnRegister:
            // for example, value 3 gives "Hata". Value 0, the prompt option, leaves type empty, so
            // the check below rejects the form.
            switch (View.TypeDropdown.value)
            {
                case 1: type = "Sikayet"; break;
                case 2: type = "Genel"; break;
                case 3: type = "Hata"; break;
            }
            
            // Any empty field stops the send; the edit boxes are hidden under the alert and shown
            // again when its button is pressed.
            if(string.IsNullOrEmpty(email) || string.IsNullOrEmpty(text) || string.IsNullOrEmpty(type))
            {
                ActivateNativeEditBox(false);
                ShowAlert.Dispatch(new AlertVO
                {
                    Text = LocalizationService._("Eksik bilgi girişi yaptınız.\nLütfen tüm alanları doldurunuz ve tekrar deneyiniz."),
                    Buttons = new[]
                    {
                        new AlertButtonVO
                        {
                            Color = AlertButtonVO.AlertButtonColor.Red,
                            Text = LocalizationService._("KAPAT"),
                        }
                    },
                    OnComplete = (int index) =>
                    {
                        ActivateNativeEditBox(true);
                    }
                });
                return;
            }

            // The loading view stays until OnReported or OnReportFailed removes it.
            ViewManagerService.Get<LoadingView>(true);
            ReportService.Report(screenshot, email, type, text).Then(OnReported).Fail(OnReportFailed);
        }

        /// <summary>
        /// Keeps _nativeEditBoxActive in step with the visibility of both edit boxes, so Update
        /// knows when a click should bring them back.
        /// </summary>
        private void ActivateNativeEditBox(bool status)
        {
            _nativeEditBoxActive = status;
            
            View.MailInputField.GetComponent<NativeEditBox>().SetVisible(status);
            View.TextInputField.GetComponent<NativeEditBox>().SetVisible(status);
        }

        /// <summary>
        /// On success the loading view and the form are both removed before the thank-you alert
        /// appears, so this alert needs no callback to restore the edit boxes.
        /// </summary>
        private void OnReported()
        {
            ViewManagerService.Destroy<LoadingView>();
            ViewManagerService.Destroy(View);
            ShowAlert.Dispatch(new AlertVO
            {
                Text = LocalizationService._("Mesajınız bize ulaşmıştır.\nTeşekkür ederiz."),
                Buttons = new[]
                {
                    new AlertButtonVO
                    {
                        Color = AlertButtonVO.AlertButtonColor.Red,
                        Text = LocalizationService._("KAPAT"),
                    }
                },
            });
        }

        /// <summary>
        /// The form stays open with its input, so the user can send it again.
        /// </summary>
        private void OnReportFailed(System.Exception exception)
        {
            ViewManagerService.Destroy<LoadingView>();
            // Hidden under the error alert and shown again from its OnComplete, as in the
            // validation case.
            ActivateNativeEditBox(false);
            ShowAlert.Dispatch(new AlertVO
            {
                Text = LocalizationService._("Teknik bir problem oluştu.\nLütfen tekrar deneyiniz."),
                Buttons = new[]
                {
                    new AlertButtonVO
                    {
                        Color = AlertButtonVO.AlertButtonColor.Red,
                        Text = LocalizationService._("KAPAT"),
                    }
                },
                OnComplete = (int index) =>
                {
                    ActivateNativeEditBox(true);
                }
            });
        }

        public override void OnRemove()
        {
            // The screenshot is made for this form only, so its texture goes with it.
            Destroy(View.Screenshot.texture);
        }
    }
}
