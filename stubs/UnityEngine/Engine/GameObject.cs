// Stand-in for UnityEngine.GameObject: a named holder of components with a RectTransform and an active flag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool live;          // Awake/OnEnable sent: active in the hierarchy of the scene
        internal bool placeholder;   // a blank stand-in for a prefab or a serialized reference
        internal bool asset;         // loaded by Resources; never in the scene

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every object gets a RectTransform here, where a plain new GameObject in Unity has an
            // ordinary Transform.
            this.components.Add(new RectTransform { gameObject = this });
            live = true;
            Host.objects.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        /// <summary>
        /// Any tag is accepted here, while Unity throws when a tag that is not defined is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform => (Transform)components[0];
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => !destroyed && !asset && activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            activeFlag = value;
            Host.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Host.AddComponent(this, type);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            Component found = components.FirstOrDefault(type.IsInstanceOfType);
            // Unity gives null for a component the object lacks; on a placeholder this stub adds
            // one instead.
            return found == null && placeholder ? Placeholders.Add(this, type) : found;
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T found = GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
            if (found == null && placeholder) found = GetComponentsInChildren<T>(true).FirstOrDefault();
            return found == null && placeholder ? (T)(object)Placeholders.Add(this, typeof(T)) : found;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            void Walk(GameObject go)
            {
                if (!includeInactive && !go.activeInHierarchy) return;
                found.AddRange(go.components.OfType<T>());
                foreach (Transform child in go.transform) Walk(child.gameObject);
            }
            Walk(this);
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy)
                    foreach (T c in t.gameObject.components.OfType<T>()) return c;
            return default;
        }
    }
}
