// Stand-in for the Unity engine's built-in components (physics, renderers, particles, animation) and the
// UI, events and scene namespaces. Not Unity: the members the game's scripts and the host call; nothing is
// drawn, values are only kept so the scripts and the host can read them back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Physics { public static Vector3 gravity = new Vector3(0, -9.81f, 0); }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent) { var rb = t.gameObject.GetComponent<Rigidbody>(); if (rb != null) return rb; }
                return null;
            }
        }
        internal abstract Bounds Bounds();
    }
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Bounds Bounds() => new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
    }
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Bounds Bounds()
        {
            var s = transform.lossyScale;
            return new Bounds(transform.position, Vector3.one * (2 * radius * Math.Max(s.x, Math.Max(s.y, s.z))));
        }
    }

    public enum ShadowQuality { Disable, HardOnly, All }
    public static class QualitySettings { public static ShadowQuality shadows = ShadowQuality.All; }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material() { }
        public Material(Material source) { name = source.name; foreach (var kv in source.colors) colors[kv.Key] = kv.Value; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string property, Color c) => colors[property] = c;
        public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : Color.white;
    }

    public class Renderer : Component
    {
        Material shared, own;
        public Material sharedMaterial { get => shared; set { shared = value; own = null; } }
        // As in the engine, reading material gives this renderer its own copy of the shared one.
        public Material material
        {
            get { if (own == null && shared != null) own = shared = new Material(shared); return own; }
            set { shared = own = value; }
        }
        internal override void OnCloned() => own = null;
    }
    public class MeshRenderer : Renderer { }

    public class Light : Behaviour { public float range; public Color color = Color.white; }
    public class TextMesh : Component { public string text = ""; }
    public class Sprite : Object { }

    public class Animator : Behaviour
    {
        public string state = "";
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) => state = stateName;
        public void StopPlayback() { }
    }
    public class Animation : Behaviour
    {
        /// <summary>
        /// Does nothing in this stub; Unity's Animation.Play starts the default clip.
        /// </summary>
        public void Play() { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// Empty here; Unity's Clear removes the live particles.
        /// </summary>
        public void Clear() { }

        MinMaxCurve rateOverTime, rateOverDistance, startLifetime, size;
        int maxParticles = 1000;
        float radius = 1;
        MinMaxGradient color = new MinMaxGradient(new Gradient());

        public EmissionModule emission => new EmissionModule { ps = this };
        public MainModule main => new MainModule { ps = this };
        public ShapeModule shape => new ShapeModule { ps = this };
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule { ps = this };
        public SizeOverLifetimeModule sizeOverLifetime => new SizeOverLifetimeModule { ps = this };

        public struct MinMaxCurve
        {
            public float constant, curveMultiplier;
            public MinMaxCurve(float constant) { this.constant = constant; curveMultiplier = 1; }
        }
        public struct MinMaxGradient
        {
            public Gradient gradient;
            public MinMaxGradient(Gradient gradient) { this.gradient = gradient; }
        }
        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public MinMaxCurve rateOverTime { get => ps.rateOverTime; set => ps.rateOverTime = value; }
            public MinMaxCurve rateOverDistance { get => ps.rateOverDistance; set => ps.rateOverDistance = value; }
        }
        public struct MainModule
        {
            internal ParticleSystem ps;
            public int maxParticles { get => ps.maxParticles; set => ps.maxParticles = value; }
            public MinMaxCurve startLifetime { get => ps.startLifetime; set => ps.startLifetime = value; }
        }
        public struct ShapeModule
        {
            internal ParticleSystem ps;
            public float radius { get => ps.radius; set => ps.radius = value; }
        }
        public struct ColorOverLifetimeModule
        {
            internal ParticleSystem ps;
            public MinMaxGradient color { get => ps.color; set => ps.color = value; }
        }
        public struct SizeOverLifetimeModule
        {
            internal ParticleSystem ps;
            public MinMaxCurve size { get => ps.size; set => ps.size = value; }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        // Calls wired in the scene, as a scene file holds them: a target object, a method name, an argument.
        readonly List<(Object target, string method, object arg)> persistent = new List<(Object, string, object)>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void AddPersistentListener(Object target, string method, object arg = null) => persistent.Add((target, method, arg));

        public void Invoke()
        {
            foreach (var (target, method, arg) in persistent.ToList())
            {
                var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .First(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
                m.Invoke(target, arg == null ? new object[0] : new[] { arg });
            }
            foreach (var l in listeners.ToList()) l();
        }

        // A clone keeps the scene-wired calls, pointed at the clone's own objects; added listeners stay behind.
        internal UnityEvent Remapped(Dictionary<object, object> map)
        {
            var e = (UnityEvent)Activator.CreateInstance(GetType());
            foreach (var p in persistent)
                e.persistent.Add((map.TryGetValue(p.target, out var n) ? (Object)n : p.target, p.method, p.arg));
            return e;
        }
    }
}

namespace UnityEngine.UI
{
    public class CanvasRenderer
    {
        float alpha = 1;
        public void SetAlpha(float a) => alpha = a;
    }

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public CanvasRenderer canvasRenderer { get; private set; } = new CanvasRenderer();
        // The fade ends at once at the target alpha: nothing is drawn in between.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.SetAlpha(alpha);
        internal override void OnCloned() => canvasRenderer = new CanvasRenderer();
    }
    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic { public Sprite sprite; }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>
    /// Holds only the content; unlike Unity's ScrollRect, nothing drags, clamps or glides the
    /// content by itself.
    /// </summary>
    public class ScrollRect : Behaviour { public RectTransform content; }
}

namespace UnityEngine.EventSystems
{
    // The scroll view's drag handlers, as an EventTrigger wires them in the scene.
    public class EventTrigger : MonoBehaviour
    {
        public UnityEvent onBeginDrag = new UnityEvent(), onEndDrag = new UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}

// Named by a script's using; nothing in it is called.
namespace UnityEngine.Networking { internal static class Unused { } }
