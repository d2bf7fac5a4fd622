// The scene that Unity would load, and the screen as text: what the player and the tests share.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Game.Scripts;
using Assets.Pisti.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static class Scene
    {
        static GameObject _canvas, _pisti;

        // The main root (Bootstrap, Canvas with CanvasScaler and Image, the shadow image), Sounds, then the Pişti root
        // (PistiBootstrap; its first child "Pisti" is the root of the table's views) and PistiSounds. A root is built
        // inactive: its Awake starts the context, whose InitCommand needs the view root already there.
        public static GameObject Build(string configUrl)
        {
            var root = new GameObject("Main");
            root.SetActive(false);
            _canvas = new GameObject("Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(Image));
            _canvas.transform.SetParent(root.transform, false);
            var shadow = new GameObject("Shadow", typeof(Image));
            shadow.transform.SetParent(_canvas.transform, false);
            var bootstrap = root.AddComponent<Bootstrap>();
            bootstrap.ConfigURL = configUrl;
            bootstrap.ShadowImage = shadow.GetComponent<Image>();

            Prefab<Sounds>();
            root.SetActive(true);

            var pistiRoot = new GameObject("PistiMain");
            pistiRoot.SetActive(false);
            _pisti = new GameObject("Pisti", typeof(Canvas));
            _pisti.transform.SetParent(pistiRoot.transform, false);
            pistiRoot.AddComponent<PistiBootstrap>();
            Prefab<PistiSounds>();
            pistiRoot.SetActive(true);
            return root;
        }

        // A scene object filled like a prefab's (its clips are blank assets, not null).
        static void Prefab<T>() where T : Component
        {
            var go = Object.Instantiate(Resources.Load<GameObject>(typeof(T).Name));
            go.name = typeof(T).Name;
            go.AddComponent<T>();
        }

        // The screen's top objects: the main canvas's children, then the Pişti views' root.
        static IEnumerable<GameObject> Top() => _canvas.transform.Cast<Transform>().Select(t => t.gameObject).Append(_pisti);

        // The active object at a '/'-separated path from the top objects, or null.
        public static GameObject Find(string path)
        {
            IEnumerable<GameObject> children = Top();
            GameObject go = null;
            foreach (string name in path.Split('/'))
            {
                go = children.FirstOrDefault(c => c.activeInHierarchy && c.name == name);
                if (go == null) return null;
                children = go.transform.Cast<Transform>().Select(t => t.gameObject);
            }
            return go;
        }

        // The text an object shows (Text, TextMeshProUGUI or InputField), or null.
        public static string Text(string path)
        {
            GameObject go = Find(path);
            return go == null ? null : TextOf(go);
        }

        static string TextOf(GameObject go) => Get<InputField>(go)?.text ?? Get<Text>(go)?.text ?? Get<TextMeshProUGUI>(go)?.text;

        // Presses the object as a tap would: its Button, its Toggle, or its pointer handlers. Returns an error or null.
        public static string Click(string path)
        {
            GameObject go = Find(path);
            if (go == null) return "no active object at " + path;
            var selectable = Get<Selectable>(go);
            if (selectable != null && !selectable.interactable) return path + " is not interactable";
            var handlers = go.GetComponents<MonoBehaviour>();
            var data = new PointerEventData();
            foreach (var h in handlers.OfType<IPointerDownHandler>()) h.OnPointerDown(data);
            foreach (var h in handlers.OfType<IPointerUpHandler>()) h.OnPointerUp(data);
            foreach (var h in handlers.OfType<IPointerClickHandler>()) h.OnPointerClick(data);
            if (selectable is Button button) button.onClick.Invoke();
            else if (selectable is Toggle toggle) toggle.isOn = !toggle.isOn;
            else if (!handlers.Any(h => h is IPointerDownHandler || h is IPointerUpHandler || h is IPointerClickHandler)) return path + " takes no clicks";
            return null;
        }

        // Types into an InputField and ends the edit (with the native box's return key where there is one).
        public static string Type(string path, string text)
        {
            GameObject go = Find(path);
            var input = go == null ? null : Get<InputField>(go);
            if (input == null) return "no active input field at " + path;
            input.text = text;
            input.onEndEdit.Invoke(text);
            Get<NativeEditBox>(go)?.PressReturn();
            return null;
        }

        // Reads a component without the placeholder's adding of a missing one.
        static T Get<T>(GameObject go) where T : class => go.GetComponents<T>().FirstOrDefault();

        // The active UI from the top objects as an indented tree with the texts and the controls' states.
        public static string Show()
        {
            var sb = new StringBuilder();
            foreach (GameObject go in Top()) Show(go, 0, sb);
            return sb.ToString();
        }

        static void Show(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(go.name);
            string text = TextOf(go);
            if (text != null) sb.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
            if (Get<InputField>(go) != null) sb.Append(" [input]");
            if (Get<Toggle>(go) is Toggle toggle) sb.Append(toggle.isOn ? " [on]" : " [off]");
            if (Get<Button>(go) is Button button) sb.Append(button.interactable ? " [button]" : " [button, not interactable]");
            else if (go.GetComponents<MonoBehaviour>().Any(h => h is IPointerClickHandler || h is IPointerDownHandler || h is IPointerUpHandler)) sb.Append(" [pointer]");
            sb.AppendLine();
            foreach (Transform child in go.transform) Show(child.gameObject, depth + 1, sb);
        }
    }
}
