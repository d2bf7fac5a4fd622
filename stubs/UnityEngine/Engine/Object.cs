// Stand-in for UnityEngine.Object: Unity's null rules, name, Instantiate, Destroy, DontDestroyOnLoad.
namespace UnityEngine
{
    /// <summary>
    /// Unity-style null rules: a destroyed object equals null and converts to false; Instantiate
    /// and Destroy hand off to Host.
    /// </summary>
    public class Object
    {
        string _name;
        internal bool destroyed;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => _name;
        internal virtual void SetName(string value) => _name = value;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) ? Alive(b) && ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => o == null || o is Object ? this == (Object)o : false;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().Name})";

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original is GameObject go) return (T)Host.Clone(go, parent, go);
            if (original is Component c) return (T)Host.Clone(c.gameObject, parent, c);
            T copy = (T)original.MemberwiseClone();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static void Destroy(Object obj) { if (obj) Host.ScheduleDestroy(obj); }
        public static void DestroyImmediate(Object obj) { if (obj) Host.DestroyNow(obj); }
        /// <summary>
        /// Does nothing here; Unity keeps the target alive through scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }
}
