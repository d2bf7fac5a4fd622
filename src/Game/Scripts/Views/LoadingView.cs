/*
 * Plain loading overlay that exposes the label its mediator localizes.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;

namespace Assets.Game.Scripts.Views
{
    internal class LoadingView : View
    {
        public TextMeshProUGUI Text;
    }
}
