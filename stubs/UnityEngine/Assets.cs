// Stand-in for Unity's asset types TextAsset, Sprite, Font, Texture, Texture2D, Material and AudioClip:
// plain objects with a name (and their few fields), nothing loaded, drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text ?? ""; }

        public string text { get { return m_Text; } }
        public override string ToString() { return m_Text; }
    }

    public sealed class Sprite : Object
    {
        // Start/tests only: not Unity API (Unity makes sprites with Sprite.Create). A blank placeholder.
        public Sprite(string name) { this.name = name; }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class Texture : Object
    {
        protected Texture() { }
    }

    public sealed class Texture2D : Texture
    {
        // Start/tests only: not Unity API (Unity's takes a width and a height). A blank placeholder.
        public Texture2D(string name) { this.name = name; }
    }

    public sealed class AudioClip : Object
    {
        // Start/tests only: not Unity API (Unity makes clips with AudioClip.Create). A silent placeholder.
        public AudioClip(string name) { this.name = name; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        internal Material() { name = "Default-Material"; }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            foreach (var pair in source.m_Textures) m_Textures[pair.Key] = pair.Value;
        }

        public Color color { get; set; } = Color.white;

        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }

        public Texture GetTexture(string name) { return m_Textures.TryGetValue(name, out Texture t) ? t : null; }
    }
}
