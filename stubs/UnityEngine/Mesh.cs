// Stand-in for UnityEngine.Mesh, MeshFilter and BoneWeight: plain geometry holders (nothing is rendered).
namespace UnityEngine
{
    public sealed partial class Mesh : Object
    {
        public Mesh() { name = ""; }
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];

        /// <summary>
        /// These do nothing here; Unity computes normals and bounds from the vertices and
        /// triangles.
        /// </summary>
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
        public void Optimize() { }
        public void Clear()
        {
            vertices = new Vector3[0]; uv = new Vector2[0];
            triangles = new int[0]; boneWeights = new BoneWeight[0];
        }
    }

    public sealed partial class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
    }

    public partial struct BoneWeight
    {
        public int boneIndex0 { get; set; }
        public float weight0 { get; set; }
    }
}
