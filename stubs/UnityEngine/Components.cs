// Stand-in for Unity's built-in components Renderer, SpriteRenderer, Animator, BoxCollider2D,
// AudioSource, Camera and ParticleSystem: state only, no rendering, audio output or physics.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_Material;
        [NoClone] bool m_OwnMaterial;

        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        /// <summary>This renderer's own Material instance, made on first read (a copy of the one it had).</summary>
        public Material material
        {
            get
            {
                if (!m_OwnMaterial)
                {
                    m_Material = m_Material == null ? new Material() : new Material(m_Material);
                    m_OwnMaterial = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_OwnMaterial = true;
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public sealed class Animator : Behaviour
    {
        Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { m_Bools[name] = value; }
    }

    public sealed class BoxCollider2D : Behaviour { }

    public sealed class AudioSource : Behaviour
    {
        [NoClone] bool m_Playing;

        // Start/tests only: not Unity API. The name of every clip that Play or PlayOneShot started.
        public static readonly List<string> played = new List<string>();

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;

        /// <summary>True after Play until Stop.</summary>
        public bool isPlaying { get { return m_Playing; } }

        public void Play()
        {
            if (!CanPlay()) return;
            m_Playing = true;
            if (clip != null) played.Add(clip.name);
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            if (CanPlay()) played.Add(clip.name);
        }

        public void Stop() { m_Playing = false; }

        bool CanPlay()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>The first enabled Camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Lifecycle.objects)
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    foreach (Component c in go.components)
                        if (c is Camera cam && cam.enabled && !cam.m_Destroyed) return cam;
                }
                return null;
            }
        }

        /// <summary>Screen and world coordinates are the same here.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    /// <summary>Plays when its object becomes active and stops by itself after duration seconds unless it
    /// loops; particles have no lifetime of their own, so Stop stops it at once.</summary>
    public sealed class ParticleSystem : Component
    {
        [NoClone] bool m_Playing;
        [NoClone] double m_StartedAt;

        // Start/tests only: not Unity API (Unity's are main.duration and main.loop).
        public float duration = 1f;
        public bool loop;

        public float startSize { get; set; } = 1f;
        public float startRotation { get; set; }

        public bool isPlaying { get { return m_Playing && (loop || Time.now < m_StartedAt + duration - 1e-6); } }
        public bool isStopped { get { return !isPlaying; } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            m_Playing = true;
            m_StartedAt = Time.now;
            if (withChildren) foreach (ParticleSystem child in Children()) child.Play(false);
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            m_Playing = false;
            if (withChildren) foreach (ParticleSystem child in Children()) child.Stop(false);
        }

        IEnumerable<ParticleSystem> Children()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
                if (ps != this) yield return ps;
        }

        internal override void RunEnable() { Play(false); }
        internal override void RunDisable() { m_Playing = false; }
    }
}
