/*
 * Gives a color button its color and the #RRGGBB string the settings compare and store.
 */
using UnityEngine;

namespace Assets.Game.Scripts.Views.SettingsViews
{
    internal class SettingsColorButtonView : MonoBehaviour
    {
        public string Name;
        public Color Value = Color.black;

        public string HexValue
        {
            get { return string.Format("#{0:X2}{1:X2}{2:X2}", ToByte(Value.r), ToByte(Value.g), ToByte(Value.b)); }
        }

        /// <summary>
        /// Clamps to 0–1, scales by 255 and truncates, so 0.5 gives 127, or 7F.
        /// </summary>
        private static byte ToByte(float f)
        {
            f = Mathf.Clamp01(f);
            return (byte)(f * 255);
        }

    }
}
