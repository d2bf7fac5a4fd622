/*
 * Holds what the how-to screen needs: two close buttons, the title, a horizontal scroller of text
 * pages, a container for page dots, the two prefabs HowToViewMediator instantiates for each page,
 * and the dot colours for the current page and the other pages.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using Assets.Core.ViewManagerService.Services.Interfaces;
using TMPro;
using DG.Tweening;
using Assets.StrangeIoC.scripts.strange.extensions.injector;

namespace Assets.Game.Scripts.Views
{
    internal class HowToView : View
    {
        public Button OverlayButton;
        public Button BackButton;
        public TextMeshProUGUI TitleText;
        public ScrollRect Scroller;
        public RectTransform DotsContainer;

        public GameObject PrefabTextItem;
        public GameObject PrefabDotItem;

        public Color32 DotColorActive = new Color32(247, 147, 30, 255);
        public Color32 DotColorDeactive = new Color32(102, 102, 102, 255);
    }
}
