// Stand-in for UnityEngine's asset and device types: Sprite, TextAsset, Texture(2D), RenderTexture, AudioClip, AudioSource, Animator, Camera, Canvas, CanvasGroup.
using System;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 }
    public enum RenderTextureFormat { ARGB32 }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public byte[] bytes;
    }
    // A blank clip: no samples, so no length.
    public class AudioClip : Object
    {
        public float length => 0f;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        internal Color32[] pixels;

        internal Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) => Resize(width, height);

        internal void Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color32[w * h];
        }

        // Nothing is drawn, so what the screen holds is blank: the pixels read are cleared.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
                for (int x = 0; x < (int)source.width && destX + x < width; x++)
                    pixels[(destY + y) * width + destX + x] = new Color32(0, 0, 0, 255);
        }

        public void Apply() { }

        public byte[] EncodeToJPG() => Images.Encode(this, SkiaSharp.SKEncodedImageFormat.Jpeg);
        public byte[] EncodeToPNG() => Images.Encode(this, SkiaSharp.SKEncodedImageFormat.Png);
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
        public bool useMipMap { get; set; }
        public int antiAliasing { get; set; }
    }

    // Plays nothing; keeps what was asked of it.
    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public AudioClip lastPlayed { get; private set; }
        public void PlayOneShot(AudioClip clip, float volumeScale) => lastPlayed = clip;
    }

    // Plays no animation; keeps the state last asked for.
    public class Animator : Behaviour
    {
        public int stateHash { get; private set; }
        /// <summary>
        /// Unity's hash is fixed for a given name, but string.GetHashCode gives other values and on
        /// .NET Core changes from run to run.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();
        public void Play(int stateNameHash) => stateHash = stateNameHash;
    }

    public class Camera : Behaviour
    {
        static Camera _main;
        /// <summary>
        /// Unity gives the enabled camera tagged MainCamera, or null when there is none; this stub
        /// makes a new camera on first use.
        /// </summary>
        public static Camera main => _main ? _main : _main = new GameObject("Main Camera").AddComponent<Camera>();
        public RenderTexture targetTexture { get; set; }
        public void Render() { }
        /// <summary>
        /// Unity maps the point through the camera's projection with z as the distance; here it
        /// only goes through the camera's transform.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.TransformPoint(position);
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public static class RectTransformUtility
    {
        // No layout: the local point is the inverse of the rect's transform applied to the screen point.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }

        /// <summary>
        /// Unity projects the point through the camera; here it comes back unchanged.
        /// </summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => worldPoint;
    }

    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            string s = htmlString ?? "";
            // Unity also accepts some color names such as red, but here any string without a
            // leading # fails.
            if (!s.StartsWith("#")) return false;
            s = s.Substring(1);
            if (s.Length == 3 || s.Length == 4) s = string.Concat(Array.ConvertAll(s.ToCharArray(), c => new string(c, 2)));
            if ((s.Length != 6 && s.Length != 8) || !uint.TryParse(s, System.Globalization.NumberStyles.HexNumber, null, out uint v)) return false;
            if (s.Length == 6) v = v << 8 | 0xFF;
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }

        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return $"{c.r:X2}{c.g:X2}{c.b:X2}{c.a:X2}";
        }
    }
}
