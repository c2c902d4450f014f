// Stand-in for the engine's rendering parts: nothing is drawn; renderers, materials, lights,
// cameras, particles and the animator keep the values that the scripts set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Material(string name) { this.name = name; }

        /// <summary>
        /// Kept apart from SetColor here, whereas in the engine color reads and writes the shader's
        /// main color property, so the two share one value.
        /// </summary>
        public Color color { get; set; } = Color.white;

        public void SetColor(string property, Color value) => _colors[property] = value;
        public Color GetColor(string property) => _colors.TryGetValue(property, out var c) ? c : default;
    }

    public class Renderer : Component
    {
        [System.NonSerialized] Material _material;

        public Material sharedMaterial { get; set; }

        /// <summary>The renderer's own copy of its shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (_material == null && sharedMaterial != null) _material = new Material(sharedMaterial.name + " (Instance)") { color = sharedMaterial.color };
                return _material ?? sharedMaterial;
            }
            set { _material = value; sharedMaterial = value; }
        }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => System.Linq.Enumerable.FirstOrDefault(
            FindObjectsOfType<Camera>(), c => c.enabled && c.CompareTag("MainCamera"));
    }

    public class Sprite : Object
    {
    }

    public class ParticleSystem : Component
    {
        Color _startColor = Color.white;

        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system) { _system = system; }

            public Color startColor { get => _system._startColor; set => _system._startColor = value; }
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => _bools[name] = value;
        /// <summary>
        /// Only logs here, unlike the engine, where a trigger sets a parameter.
        /// </summary>
        public void SetTrigger(string name) => Debug.Log("Animator " + gameObject.name + ": " + name);
    }
}
