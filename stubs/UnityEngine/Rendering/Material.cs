// Stand-in for UnityEngine.Material and Shader (Unity's engine is not available here): a material keeps its properties in
// dictionaries; a shader is a name (Shader.Find always finds one).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        Shader(string shaderName) { name = shaderName; }
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Shader s;
            if (!found.TryGetValue(name, out s) || !s) found[name] = s = new Shader(name);
            return s;
        }
        // The queue the shader's tags would give: Transparent shaders draw at 3000, others at 2000 (Geometry).
        public int renderQueue { get { return name.StartsWith("Transparent/") || name.StartsWith("Particles/") ? 3000 : 2000; } }
    }

    public class Material : Object
    {
        Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        int queue = -1;
        Shader shaderValue;

        // The properties Unity's shaders commonly declare; a property set on the material counts as declared too.
        static readonly HashSet<string> common = new HashSet<string> { "_Color", "_MainTex" };

        internal Material() : this(Shader.Find("Standard")) { }
        public Material(Shader shader) { name = ""; shaderValue = shader; vectors["_Color"] = (Vector4)Color.white; }
        public Material(Material source) { name = source.name; CopyFrom(source); }

        void CopyFrom(Material source)
        {
            shaderValue = source.shaderValue; queue = source.queue;
            vectors = new Dictionary<string, Vector4>(source.vectors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
        }
        internal override void ResetAfterClone() { CopyFrom(this); }

        public Shader shader { get { return shaderValue; } set { shaderValue = value; } }
        public int renderQueue
        {
            get { return queue >= 0 ? queue : shaderValue != null ? shaderValue.renderQueue : 2000; }
            set { queue = value; }
        }
        public bool HasProperty(string propertyName)
        {
            return common.Contains(propertyName) || vectors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName)
                || offsets.ContainsKey(propertyName) || scales.ContainsKey(propertyName);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        public void SetColor(string propertyName, Color value) { vectors[propertyName] = value; }
        public Color GetColor(string propertyName) { Vector4 v; return vectors.TryGetValue(propertyName, out v) ? (Color)v : new Color(0f, 0f, 0f, 0f); }
        public void SetVector(string propertyName, Vector4 value) { vectors[propertyName] = value; }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }
        public void SetInt(string propertyName, int value) { SetFloat(propertyName, value); }
        public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }
        public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
        public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
        public void SetTextureOffset(string propertyName, Vector2 value) { offsets[propertyName] = value; }
        public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
        public void SetTextureScale(string propertyName, Vector2 value) { scales[propertyName] = value; }
        public Vector2 GetTextureScale(string propertyName) { Vector2 v; return scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }

        // What `tree` shows of the properties set beyond the colour: textures, other colours, floats, texture offsets and scales.
        internal string Shown()
        {
            var s = "";
            foreach (var t in textures) if (t.Value != null) s += t.Key == "_MainTex" ? " tex " + t.Value.name : " " + t.Key + " " + t.Value.name;
            foreach (var v in vectors) if (v.Key != "_Color") s += " " + v.Key + " " + ShownText.C(v.Value);
            foreach (var f in floats) s += " " + f.Key + " " + ShownText.F(f.Value);
            foreach (var o in offsets) s += " " + o.Key + " offset " + o.Value.ToString("0.###");
            foreach (var o in scales) s += " " + o.Key + " scale " + o.Value.ToString("0.###");
            return s;
        }
    }
}
