// Stand-in for Unity's rendering parts: Material, Shader, Texture, RenderTexture, Sprite, Graphics, Light, Skybox,
// RenderSettings, Mesh and its renderers, and Animator. They hold their values and draw nothing.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum DefaultReflectionMode { Skybox, Custom }
    public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine
{
    public class Shader : Object
    {
        internal Shader() { }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        internal Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Shader shader { get; set; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0; }
    }

    public class Texture : Object
    {
        internal Texture() { }
    }

    public class RenderTexture : Texture
    {
        internal RenderTexture() { }
    }

    public class Sprite : Object
    {
        /// <summary>The sprite's pixel rectangle (a blank placeholder has none).</summary>
        public Rect rect;
    }

    public static class Graphics
    {
        /// <summary>
        /// Does nothing in this stub; Unity copies source into dest, through the material's shader
        /// in the overload that takes one.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static Rendering.DefaultReflectionMode defaultReflectionMode { get; set; }
    }

    public class Skybox : Behaviour
    {
        public Material material;
    }

    public class Light : Behaviour
    {
        public Color color;
        public float intensity, bounceIntensity, shadowStrength, shadowBias, shadowNormalBias, shadowNearPlane;
    }

    /// <summary>Vertices, uv and one triangle list per submesh; triangles is submesh 0.</summary>
    public class Mesh : Object
    {
        private List<int[]> submeshes = new List<int[]> { new int[0] };

        public Vector3[] vertices { get; set; }
        public Vector2[] uv { get; set; }
        public bool isReadable { get; private set; } = true;

        public int[] triangles
        {
            get { return GetTriangles(0); }
            set { submeshes = new List<int[]> { (int[])value.Clone() }; }
        }

        public int subMeshCount
        {
            set
            {
                while (submeshes.Count < value)
                    submeshes.Add(new int[0]);
                submeshes.RemoveRange(value, submeshes.Count - value);
            }
        }

        public void SetTriangles(int[] triangles, int submesh) { submeshes[submesh] = (int[])triangles.Clone(); }
        public int[] GetTriangles(int submesh) { return (int[])submeshes[submesh].Clone(); }
        /// <summary>
        /// Empty here; Unity recomputes the normals from the triangles.
        /// </summary>
        public void RecalculateNormals() { }

        public void UploadMeshData(bool markNoLongerReadable)
        {
            if (markNoLongerReadable)
                isReadable = false;
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField] private Mesh _mesh;
        /// <summary>
        /// mesh hands out the very object sharedMesh does; Unity's mesh getter instead makes this
        /// filter its own copy of the shared mesh on first use.
        /// </summary>
        public Mesh mesh { get { return _mesh; } set { _mesh = value; } }
        public Mesh sharedMesh { get { return _mesh; } set { _mesh = value; } }
    }

    public class MeshRenderer : Component
    {
        public Material[] materials;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
    }

    public class SkinnedMeshRenderer : Component
    {
        public Mesh sharedMesh;
    }

    public class Animator : Behaviour
    {
        /// <summary>Nothing animates here: the trigger is only remembered (the start's `show` prints it).</summary>
        public void SetTrigger(string name) { LastTrigger = name; }
        public string LastTrigger { get; private set; }
    }
}
