/*
 * Holds the end-of-game message. Container and Data must both be set before the mediator
 * registers, or nothing is shown.
 */
using Sfs2X.Entities.Data;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;

namespace Assets.Pisti.Scripts.Views
{
    internal class GameFinishedDetailsView : View
    {
        [HideInInspector] public RectTransform Container;
        [HideInInspector] public ISFSObject Data;
        public TextMeshProUGUI Text;
    }
}
