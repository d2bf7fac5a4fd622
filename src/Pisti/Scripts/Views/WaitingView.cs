/*
 * Runs an endless blinking animation over the waiting view's blip images while the mediator is
 * registered. OnRegister builds one DOTween sequence, and OnRemove kills it so the tweens stop
 * with the view.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.Pisti.Scripts.Views;

namespace Assets.Pisti.Scripts.Views
{
    using TMPro;

    internal class WaitingView : View
    {
        public TextMeshProUGUI Text;
        public Image[] Blips;
    }

    internal class WaitingViewMediator : Mediator
    {
        [Inject]
        public WaitingView View { get; set; }

        private Sequence _seq;
        
        public override void OnRegister()
        {
            _seq = DOTween.Sequence();

            // Each blip starts at 0.2 alpha and fades to full in 0.3 s, one after another.
            foreach (var image in View.Blips)
            {
                image.color = new Color(1, 1, 1, .2f);
                _seq.Append(image.DOFade(1, .3f));
            }
            // The blips then fade back to 0.2 in the same order; with three blips, one pass takes
            // 6 × 0.3 = 1.8 s.
            foreach (var image in View.Blips)
            {
                _seq.Append(image.DOFade(.2f, .3f));
            }

            // A loop count of -1 repeats forever, and Yoyo plays every other pass backwards.
            _seq.SetLoops(-1, LoopType.Yoyo);
        }

        public override void OnRemove()
        {
            _seq?.Kill();
        }
    }
}
