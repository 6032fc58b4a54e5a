// Stand-in for the Unity engine's rendering module (renderers, materials, render settings) and the Post Processing v2 layer: state only, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        internal Material() { }
        public Material(Material source)
        {
            m_Values = new Dictionary<string, object>(source.m_Values);
            name = source.name;
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetFloat(string name, float value) => m_Values[name] = value;
        public float GetFloat(string name) => m_Values.TryGetValue(name, out var v) ? (float)v : 0f;
        public void SetColor(string name, Color value) => m_Values[name] = value;
        public Color GetColor(string name) => m_Values.TryGetValue(name, out var v) ? (Color)v : Color.white;
    }

    // A renderer of missing art holds one blank material; .material(s) instantiates its own copies once.
    public class Renderer : Component
    {
        Material[] m_Materials = { new Material() };
        int m_Owner;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get => m_Materials.Length > 0 ? m_Materials[0] : null; set => m_Materials = new[] { value }; }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])value.Clone(); }
        public Material material { get => materials.Length > 0 ? materials[0] : null; set => sharedMaterial = value; }
        public Material[] materials
        {
            get
            {
                if (m_Owner != GetInstanceID())
                {
                    m_Materials = Array.ConvertAll(m_Materials, m => m == null ? null : new Material(m));
                    m_Owner = GetInstanceID();
                }
                return (Material[])m_Materials.Clone();
            }
            set => sharedMaterials = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Rendering.AmbientMode ambientMode { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
}

namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>
    /// Empty here: it holds no volume or layer settings and renders no effects, unlike the Post
    /// Processing package's layer.
    /// </summary>
    public sealed class PostProcessLayer : MonoBehaviour { }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; }
    }
}
