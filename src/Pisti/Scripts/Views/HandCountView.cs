/*
 * Holds a background image, a text and two fixed colours, green and red, for other code to apply.
 */
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Pisti.Scripts.Views
{
    internal class HandCountView : MonoBehaviour
    {
        public static readonly Color Green = new Color(0.082f, 0.698f, 0.0f);
        public static readonly Color Red = new Color(0.725f, 0.0f, 0.0f);
        public Image Background;
        public TextMeshProUGUI Text;
    }
}
