// Stand-in for TextMeshPro's UI text: the text and its settings are kept as state; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { Bottom = 1 }

    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
        public bool richText = true;
        public TextAlignmentOptions alignment;
    }
}
