/*
 * Parses a hex colour string such as "#FF8000" or "0xFF800080" into a Unity Color, reading two
 * characters per channel and defaulting alpha to 255, so "#FF8000" gives (1, 0.502, 0, 1).
 */
using System.Globalization;
using UnityEngine;

namespace Assets.Game.Scripts.Utils
{
    public static class HexToColorHelper
    {
        public static Color ToColor(this string hex)
        {
            // Both markers are removed wherever they occur. If fewer than six characters remain,
            // Substring throws, and non-hex digits make byte.Parse throw.
            hex = hex.Replace("0x", string.Empty);
            hex = hex.Replace("#", string.Empty);
            
            int alpha = 255;
            var red = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            var green = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            var blue = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);

            if (hex.Length == 8)
            {
                alpha = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
            }

            return new Color(red / 255f, green / 255f, blue / 255f, alpha / 255f);
        }
    }
}
