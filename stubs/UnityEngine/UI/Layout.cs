// Stand-in for UnityEngine.UI's CanvasScaler, LayoutElement and ScrollRect: settings and scroll state only; no layout is computed.
namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
        public enum ScaleMode { ScaleWithScreenSize }

        public ScaleMode uiScaleMode;
    }

    public class LayoutElement : MonoBehaviour
    {
        public float minWidth;
        public float minHeight;
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public Vector2 normalizedPosition;
        public Vector2 velocity;

        public float horizontalNormalizedPosition { get => normalizedPosition.x; set => normalizedPosition = new Vector2(value, normalizedPosition.y); }
    }
}
