// Stand-in for UnityEngine.Resources and TextAsset (Unity's asset database is not available here): loads the plain views,
// text files and blank art placeholders of the parts' Resources folders (see Views).
using System;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) { return Views.LoadResource(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance) { return Views.LoadResource(path, systemTypeInstance); }
        public static T Load<T>(string path) where T : Object { return (T)Views.LoadResource(path, typeof(T)); }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }
        internal TextAsset(byte[] data) { this.data = data; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }
}
