// The hosting program's handle on the engine stand-in (not a Unity API): runs frames, quits, resets; holds the scene and the lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroys = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Exceptions thrown by messages and coroutines (Unity logs them and goes on); tests can check it.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>What the missing prefabs hold beyond their serialized fields: called with each component added to a placeholder object, its fields filled, for the host to add to.</summary>
        public static Action<Component> Prefab;

        /// <summary>Runs one frame: pending Starts, Updates, coroutine steps, then end of frame (WaitForEndOfFrame, pending Destroys).</summary>
        public static void Frame()
        {
            Time.NextFrame();
            MonoBehaviour[] list = behaviours.ToArray();
            foreach (MonoBehaviour mb in list)
            {
                if (mb.destroyed || !mb.enableSent || mb.started) continue;
                mb.started = true;
                if (Send(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
            }
            // Only Start and Update are sent each frame; Unity also sends FixedUpdate and
            // LateUpdate, which never run here.
            foreach (MonoBehaviour mb in list)
                if (!mb.destroyed && mb.enableSent && mb.started) Send(mb, "Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.waitingFor is WaitForEndOfFrame) continue;
                // Any yielded value that is not handled here resumes on the next frame, so an
                // AsyncOperation is not waited on until it finishes as Unity does.
                bool ready = c.waitingFor switch
                {
                    WaitForSeconds _ => Time.time >= c.resumeAt,
                    Coroutine other => other.done,
                    _ => c.yieldFrame < Time.frameCount,
                };
                if (ready) Step(c);
            }
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.waitingFor is WaitForEndOfFrame) Step(c);
            coroutines.RemoveAll(c => c.done);
            Object[] pending = destroys.ToArray();
            destroys.Clear();
            foreach (Object obj in pending) DestroyNow(obj);
        }

        /// <summary>Sends OnApplicationQuit to every live MonoBehaviour.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed) Send(mb, "OnApplicationQuit");
        }

        /// <summary>Destroys every object and clears the engine's static state (time, resources, prefs, settings, pointer).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroys.Clear();
            Exceptions.Clear();
            Resources.Clear();
            PlayerPrefs.Clear();
            Application.Clear();
            Screen.width = 1080;
            Screen.height = 1920;
            Input.mousePosition = Vector3.zero;
            Input.mouseButtonHeld = false;
            Time.Clear();
        }

        internal static void LogException(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // Calls a message as Unity does: the most-derived parameterless method of that name, public or not.
        internal static object Send(MonoBehaviour mb, string name)
        {
            Type type = mb.GetType();
            if (!messages.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, name)] = m;
            }
            try { return m?.Invoke(mb, null); }
            catch (Exception e) { LogException(e); return null; }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!go.components.Any(r.type.IsInstanceOfType)) AddComponent(go, r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            if (go.placeholder)
            {
                Placeholders.Fill(c, go);
                Prefab?.Invoke(c);
            }
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (go.live) Wake(mb);
            }
            return c;
        }

        // Re-evaluates whether an object (and its subtree) is active in the hierarchy and sends Awake/OnEnable or OnDisable.
        internal static void Refresh(GameObject go)
        {
            bool now = go.activeInHierarchy;
            if (now == go.live) return;
            go.live = now;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (go.live != now) return;
                if (mb.destroyed) continue;
                if (now) Wake(mb);
                else { Disable(mb); StopCoroutines(mb, c => true); }
            }
            foreach (Transform child in go.transform) Refresh(child.gameObject);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.enableSent && mb.gameObject.live && !mb.destroyed) { mb.enableSent = true; Send(mb, "OnEnable"); }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.enableSent) return;
            mb.enableSent = false;
            Send(mb, "OnDisable");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (!mb.gameObject.live)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{mb.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == (object)mb && which(c)) c.done = true;
        }

        // Runs a coroutine to its next yield; a yielded enumerator (also WWW) runs nested until it ends.
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0) { c.done = true; return; }
                IEnumerator e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { LogException(ex); c.done = true; return; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitingFor = y;
                c.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (!destroys.Contains(obj)) destroys.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                go.activeFlag = false;
                Refresh(go);
                DestroyTree(go);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                // Unity refuses to destroy a Transform and logs an error; here the call is dropped
                // without a message.
                if (c is Transform) return;
                if (c is MonoBehaviour mb) { Disable(mb); StopCoroutines(mb, x => true); }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // The object's own components first, then the children it still has, its Transform last.
        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.Skip(1).ToArray()) DestroyComponent(c);
            foreach (Transform child in go.transform) DestroyTree(child.gameObject);
            DestroyComponent(go.transform);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken) Send(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        // Instantiate: a placeholder gives a fresh placeholder with the same component types; anything else is copied with its subtree.
        internal static Object Clone(GameObject original, Transform parent, Object pick)
        {
            var map = new Dictionary<Object, Object>();
            var copies = new List<(Component from, Component to)>();
            GameObject clone = CloneTree(original, parent, map, copies);
            foreach (var (from, to) in copies) Placeholders.CopyFields(from, to, map);
            clone.name = original.name + "(Clone)";
            clone.activeFlag = original.activeFlag;
            Refresh(clone);
            return map[pick];
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> copies)
        {
            var go = new GameObject(original.name) { placeholder = original.placeholder };
            go.SetActive(false);
            map[original] = go;
            go.transform.SetParent(parent, false);
            Transform from = original.transform, to = go.transform;
            to.localPosition = from.localPosition; to.localRotation = from.localRotation; to.localScale = from.localScale;
            var rf = (RectTransform)from; var rt = (RectTransform)to;
            rt.sizeDelta = rf.sizeDelta; rt.pivot = rf.pivot; rt.anchorMin = rf.anchorMin; rt.anchorMax = rf.anchorMax;
            map[from] = to;
            foreach (Component c in original.components.Skip(1).ToArray())
            {
                Component copy = go.components.Skip(1).FirstOrDefault(x => x.GetType() == c.GetType() && !map.ContainsValue(x)) ?? go.AddComponent(c.GetType());
                map[c] = copy;
                if (!go.placeholder) copies.Add((c, copy));
            }
            if (!go.placeholder)
                foreach (Transform child in original.transform)
                {
                    GameObject childCopy = CloneTree(child.gameObject, to, map, copies);
                    childCopy.activeFlag = child.gameObject.activeFlag;
                }
            return go;
        }
    }
}
