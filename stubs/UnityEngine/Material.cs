// Stand-in for UnityEngine.Material and Shader: plain holders of a shader name and named colors, floats and textures.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();

        Material() : this((Shader)null) { }
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "Default-Material" : shader.name; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            props = new Dictionary<string, object>(source.props);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        /// <summary>
        /// Every property kind shares one dictionary, so reading a name as another kind than was
        /// last set on it (SetFloat then GetColor) throws InvalidCastException at this cast, where
        /// Unity does not throw.
        /// </summary>
        T Get<T>(string key, T fallback) { object v; return props.TryGetValue(key, out v) ? (T)v : fallback; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return Get("_MainTex.scale", new Vector2(1f, 1f)); } set { SetTextureScale("_MainTex", value); } }

        // Blends the colors and floats of two materials.
        public void Lerp(Material start, Material end, float t)
        {
            foreach (var kv in start.props)
            {
                object e;
                if (!end.props.TryGetValue(kv.Key, out e)) continue;
                if (kv.Value is Color) props[kv.Key] = Color.Lerp((Color)kv.Value, (Color)e, t);
                else if (kv.Value is float) props[kv.Key] = (float)kv.Value + ((float)e - (float)kv.Value) * t;
            }
        }

        public Color GetColor(string propertyName) { return Get(propertyName, new Color(1f, 1f, 1f, 1f)); }
        public void SetColor(string propertyName, Color color) { props[propertyName] = color; }
        public void SetFloat(string propertyName, float value) { props[propertyName] = value; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        public void SetTexture(string propertyName, Texture texture) { props[propertyName] = texture; }
        public void SetTextureScale(string propertyName, Vector2 scale) { props[propertyName + ".scale"] = scale; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { props[propertyName + ".offset"] = offset; }
    }

    public sealed partial class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        Shader() { }

        // Every shader name is known: Find answers one Shader per name.
        public static Shader Find(string name)
        {
            Shader s;
            // Unity gives null for a shader it does not have, but here a miss never yields null,
            // so null checks after Find never fire.
            if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }
}
