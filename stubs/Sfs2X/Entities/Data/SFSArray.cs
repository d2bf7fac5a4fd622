// Stand-in for the SmartFox client's SFSArray/ISFSArray: a list of typed values; enumerating it gives the raw values.
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Protocol;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// This stub declares only these few members, unlike SmartFox's ISFSArray, which also has typed
    /// getters such as GetInt and GetUtfString.
    /// </summary>
    public interface ISFSArray : IEnumerable
    {
        int Count { get; }
        int Size();
        bool Contains(object value);
        string GetDump();
        ISFSObject GetSFSObject(int index);
        void AddInt(int value);
        void AddUtfString(string value);
        void AddSFSObject(ISFSObject value);
    }

    public class SFSArray : ISFSArray
    {
        internal readonly List<object> Values = new List<object>();

        public int Count { get { return Values.Count; } }
        public int Size() { return Values.Count; }
        public bool Contains(object value) { return Values.Contains(value); }
        public string GetDump() { return Codec.Encode(this); }
        public ISFSObject GetSFSObject(int index) { return (ISFSObject)Values[index]; }
        public void AddInt(int value) { Values.Add(value); }
        public void AddUtfString(string value) { Values.Add(value); }
        public void AddSFSObject(ISFSObject value) { Values.Add(value); }
        public IEnumerator GetEnumerator() { return Values.GetEnumerator(); }
    }
}
