/*
 * Builds the how-to screen from one localized text split into pages, creating one text item in the
 * scroller and one dot for each page. It then tracks the current page while the user drags and
 * snaps to that page on release. _currentIndex links the two steps: Update recomputes it from the
 * scroll position while the button is held and uses it as the snap target when the button comes
 * up. Both close buttons destroy the view.
 */
using System.Collections.Generic;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.Core.ViewManagerService.Services.Interfaces;
using TMPro;
using Assets.Core.LocalizationService.Services.Interfaces;

namespace Assets.Game.Scripts.Views
{
    internal class HowToViewMediator : Mediator
    {
        [Inject]
        public HowToView View { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        [Inject]
        public ILocalizationService LocalizationService { get; set; }

        private int _currentIndex;
        private List<Image> _dots = new List<Image>();
        private List<TextMeshProUGUI> _texts = new List<TextMeshProUGUI>();

        public override void OnRegister()
        {
            View.OverlayButton.onClick.AddListener(OnBackButtonClicked);
            View.BackButton.onClick.AddListener(OnBackButtonClicked);

            View.TitleText.text = LocalizationService._("_GAME_TITLE_");
            string howTo = LocalizationService._("_HOW_TO_");
            // Split always returns at least one entry, so _dots[0] below exists even when the
            // marker is absent.
            string[] pages = howTo.Split(new[] { "_END_OF_PAGE_" }, System.StringSplitOptions.None);
            for(int i = 0; i < pages.Length; i++)
            {
                var dotItem = Instantiate(View.PrefabDotItem);
                dotItem.GetComponent<RectTransform>().SetParent(View.DotsContainer, false);
                _dots.Add(dotItem.GetComponent<Image>());
                dotItem.GetComponent<Image>().color = View.DotColorDeactive;

                var textItem = Instantiate(View.PrefabTextItem);
                textItem.GetComponent<RectTransform>().SetParent(View.Scroller.content, false);
                _texts.Add(textItem.GetComponent<TextMeshProUGUI>());
                textItem.GetComponent<TextMeshProUGUI>().text = pages[i].Trim();
            }

            _dots[0].color = View.DotColorActive;
        }

        [UsedImplicitly]
        private void Update()
        {
            if (Input.GetMouseButton(0))
            {
                // Maps the 0..1 scroll position to the nearest page; with 3 pages, 0.6 × 2 = 1.2
                // rounds to page 1. With one page the product is 0, so the page is always 0.
                int page = Mathf.RoundToInt(View.Scroller.horizontalNormalizedPosition * (_texts.Count - 1));
                page = Mathf.Clamp(page, 0, _texts.Count - 1);

                if (page != _currentIndex)
                {
                    _dots[Mathf.Clamp(_currentIndex, 0, _dots.Count - 1)].color = View.DotColorDeactive;
                    _dots[Mathf.Clamp(page, 0, _dots.Count - 1)].color = View.DotColorActive;
                    _currentIndex = page;
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                // Clearing velocity stops the scroller's inertia, so it cannot work against the
                // snap tween.
                View.Scroller.velocity = Vector2.zero;

                View.Scroller.content.DOKill();
                // Pages are 677 units apart, so page 2 snaps the content to x = -1354.
                View.Scroller.content.DOAnchorPosX(_currentIndex * -677, 0.5f);
            }
        }

        private void OnBackButtonClicked()
        {
            ViewManagerService.Destroy(View);
        }
    }
}
