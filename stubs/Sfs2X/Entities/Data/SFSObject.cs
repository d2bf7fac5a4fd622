// Stand-in for the SmartFox client's SFSObject/ISFSObject: a key -> typed value map; the CLR type of a value is its wire type.
using System.Collections.Generic;
using Sfs2X.Protocol;

namespace Sfs2X.Entities.Data
{
    public interface ISFSObject
    {
        bool ContainsKey(string key);
        string[] GetKeys();
        string GetDump();
        bool GetBool(string key);
        int GetInt(string key);
        long GetLong(string key);
        string GetUtfString(string key);
        string[] GetUtfStringArray(string key);
        int[] GetIntArray(string key);
        ISFSObject GetSFSObject(string key);
        ISFSArray GetSFSArray(string key);
        void PutBool(string key, bool value);
        void PutInt(string key, int value);
        void PutLong(string key, long value);
        void PutUtfString(string key, string value);
        void PutUtfStringArray(string key, string[] value);
        void PutIntArray(string key, int[] value);
        void PutSFSObject(string key, ISFSObject value);
        void PutSFSArray(string key, ISFSArray value);
    }

    public class SFSObject : ISFSObject
    {
        // A missing key reads as the type's default (null, 0, false); a value of another type throws.
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public static SFSObject NewInstance() { return new SFSObject(); }

        public bool ContainsKey(string key) { return Values.ContainsKey(key); }
        public string[] GetKeys() { return new List<string>(Values.Keys).ToArray(); }
        /// <summary>
        /// GetDump returns the compact JSON wire text from Codec.Encode here, not the readable tree
        /// dump that the real client's GetDump gives.
        /// </summary>
        public string GetDump() { return Codec.Encode(this); }

        private T Get<T>(string key) { return Values.TryGetValue(key, out var v) && v != null ? (T)v : default; }

        public bool GetBool(string key) { return Get<bool>(key); }
        public int GetInt(string key) { return Get<int>(key); }
        public long GetLong(string key) { return Get<long>(key); }
        public string GetUtfString(string key) { return Get<string>(key); }
        public string[] GetUtfStringArray(string key) { return Get<string[]>(key); }
        public int[] GetIntArray(string key) { return Get<int[]>(key); }
        public ISFSObject GetSFSObject(string key) { return Get<ISFSObject>(key); }
        public ISFSArray GetSFSArray(string key) { return Get<ISFSArray>(key); }

        public void PutBool(string key, bool value) { Values[key] = value; }
        public void PutInt(string key, int value) { Values[key] = value; }
        public void PutLong(string key, long value) { Values[key] = value; }
        public void PutUtfString(string key, string value) { Values[key] = value; }
        public void PutUtfStringArray(string key, string[] value) { Values[key] = value; }
        public void PutIntArray(string key, int[] value) { Values[key] = value; }
        public void PutSFSObject(string key, ISFSObject value) { Values[key] = value; }
        public void PutSFSArray(string key, ISFSArray value) { Values[key] = value; }
    }
}
