/*
 * Shows an alert popup with text and coloured buttons, and closes it by button or by id. AlertView
 * holds the text field, the button container and the red and green button prefabs, and fades its
 * CanvasGroup in or out. When registered, the mediator destroys an alert that has no VO or text.
 * Otherwise it fills in the text, creates one button for each VO entry whose colour has a prefab,
 * and fades in. The first click fades the alert out, destroys it, and then runs that button's
 * OnClicked and the VO's OnComplete with the button's index. DestroyAlertViewWithIdSignal can
 * close an alert from outside by matching its Id.
 */
using System;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Core.AudioService.Signals;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.Views.AlertViews;
using JetBrains.Annotations;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.StrangeIoC.scripts.strange.extensions.injector;

namespace Assets.Game.Scripts.Views
{
    internal class AlertView : View
    {
        /// <summary>
        /// Must be assigned before the mediator registers, because OnRegister reads it straight
        /// away.
        /// </summary>
        [HideInInspector]
        public AlertVO VO;

        public TextMeshProUGUI Text;
        public RectTransform ButtonContainer;

        [Header("Button Prefabs")]
        public GameObject RedButtonPrefab;
        public GameObject GreenButtonPrefab;

        /// <summary>
        /// Showing first sets alpha to 0, so the fade-in always lasts the full 0.5 s. Hiding fades
        /// from the current alpha. The callback is optional and runs when the tween completes.
        /// </summary>
        public void Animate(bool show, Action callback = null)
        {
            if (show)
            {
                GetComponent<CanvasGroup>().alpha = 0;
                GetComponent<CanvasGroup>().DOFade(1, 0.5f).OnComplete(() =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
            else
            {
                GetComponent<CanvasGroup>().DOFade(0, 0.5f).OnComplete(() =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
        }
    }

    internal class AlertViewMediator : Mediator
    {
        private Canvas _canvas;
        private bool _closing;

        [Inject]
        public AlertView View { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        [Inject]
        public DestroyAlertViewWithIdSignal DestroyAlertViewWithId { get; set; }

        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        public override void OnRegister()
        {
            // An alert with no text is destroyed at once, before it subscribes to the id signal.
            if (View.VO == null || string.IsNullOrEmpty(View.VO.Text))
            {
                ViewManagerService.Destroy(View);
                return;
            }

            DestroyAlertViewWithId.AddListener(OnDestroyAlertViewWithId);

            _canvas = View.GetComponent<Canvas>();

            View.Text.text = View.VO.Text;

            if (View.VO.Buttons != null)
            {
                for (var i = 0; i < View.VO.Buttons.Length; i++)
                {
                    GameObject buttonPrefab = null;
                    // A colour other than Green or Red leaves the prefab null, so no button is
                    // made. The index passed to the handler is still the button's position in the
                    // VO array.
                    switch (View.VO.Buttons[i].Color)
                    {
                        case AlertButtonVO.AlertButtonColor.Green:
                            buttonPrefab = View.GreenButtonPrefab;
                            break;
                        case AlertButtonVO.AlertButtonColor.Red:
                            buttonPrefab = View.RedButtonPrefab;
                            break;
                    }

                    if (buttonPrefab == null)
                    {
                        continue;
                    }

                    // A per-iteration copy, so each listener captures its own index rather than
                    // the shared loop variable.
                    var index = i;
                    var go = UnityEngine.Object.Instantiate(buttonPrefab);
                    go.GetComponent<Button>().onClick.AddListener(() => OnButtonClicked(index));
                    // An entry with empty text gets the label "KAPAT".
                    go.GetComponentInChildren<TextMeshProUGUI>().text = !string.IsNullOrEmpty(View.VO.Buttons[i].Text)
                        ? View.VO.Buttons[i].Text
                        : "KAPAT";
                    // Passing false keeps the prefab's local layout values instead of its world
                    // position.
                    go.GetComponent<RectTransform>().SetParent(View.ButtonContainer, false);
                }
            }

            View.Animate(true);
        }

        private void OnDestroyAlertViewWithId(string id)
        {
            // An alert with no Id is never closed by this signal.
            if (!string.IsNullOrEmpty(View.VO.Id) && View.VO.Id == id)
            {
                View.Animate(false, () => ViewManagerService.Destroy(View));
            }
        }

        private void OnButtonClicked(int index)
        {
            // Only the first click closes the alert; later ones during the fade-out are ignored.
            if (_closing)
            {
                return;
            }
            _closing = true;

            // The view is destroyed before the callbacks run. The callbacks then read VO through
            // the View reference captured here.
            View.Animate(false, () =>
            {
                ViewManagerService.Destroy(View);

                if (View.VO.Buttons != null && View.VO.Buttons[index] != null &&
                    View.VO.Buttons[index].OnClicked != null)
                {
                    View.VO.Buttons[index].OnClicked();
                }

                if (View.VO.OnComplete != null)
                {
                    View.VO.OnComplete(index);
                }
            });

            // The click sound plays at once, not after the fade.
            PlayAudio.Dispatch(Sounds.Instance.Click, 1);
        }

        /// <summary>
        /// Time.time of the last sorting-order increase.
        /// </summary>
        private float _lastUpdate;
        // ReSharper disable once UnusedMember.Local
        [UsedImplicitly]
        private void Update()
        {
            // Every two seconds the canvas sorting order goes up by one. After about 10 s it is 5
            // above its start, so it keeps drawing above canvases with a fixed order.
            if (Time.time - _lastUpdate >= 2f && _canvas != null)
            {
                _lastUpdate = Time.time;
                _canvas.sortingOrder++;
            }
        }

        /// <summary>
        /// Unsubscribes so that a removed alert no longer reacts to the id signal.
        /// </summary>
        public override void OnRemove()
        {
            DestroyAlertViewWithId.RemoveListener(OnDestroyAlertViewWithId);
        }
    }
}
