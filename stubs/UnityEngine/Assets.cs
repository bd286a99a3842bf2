// Stands in for Unity's art and rendering types: blank placeholders that hold names and the values the code sets
// (Sprite, Texture2D, Material, Mesh, AudioClip, TextAsset), and the renderer components (Renderer, MeshFilter,
// MeshRenderer, ParticleSystem, AudioSource). Nothing is drawn or played.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }

    public sealed class Texture2D : Texture
    {
        internal Texture2D() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; } = new Rect(0f, 0f, 1f, 1f);
        public Vector2 pivot { get; private set; }

        internal Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name };
        }
    }

    public sealed class Material : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        internal Material() { }

        public void SetFloat(string propertyName, float value) => m_Floats[propertyName] = value;
    }

    public sealed class Mesh : Object
    {
        /// <summary>The meshes last combined into this one.</summary>
        public CombineInstance[] combined { get; private set; } = new CombineInstance[0];

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) => CombineMeshes(combine, mergeSubMeshes, true);

        /// <summary>
        /// Only stores a copy of the array; the flags are ignored and no geometry is merged, unlike
        /// Unity.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            combined = (CombineInstance[])combine.Clone();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class AudioClip : Object
    {
    }

    /// <summary>A data file under Resources, read whole.</summary>
    public sealed class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public byte[] bytes => m_Bytes;

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(m_Bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public override string ToString() => text;
    }

    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];

        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set => m_Materials = new[] { value };
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        private Mesh m_Mesh;

        public Mesh sharedMesh
        {
            get => m_Mesh;
            set => m_Mesh = value;
        }

        /// <summary>This filter's own mesh, made on first use.</summary>
        public Mesh mesh
        {
            // Returns the shared mesh itself, unlike Unity, which first copies an assigned shared
            // mesh.
            get => m_Mesh ?? (m_Mesh = new Mesh { name = name });
            set => m_Mesh = value;
        }
    }

    public sealed class ParticleSystem : Component
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying never returns to false, as no clip ends here; in Unity it does when a
        /// non-looping clip finishes.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void PlayOneShot(AudioClip clip) { }
    }
}
