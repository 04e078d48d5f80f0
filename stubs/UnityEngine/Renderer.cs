// Stand-in for UnityEngine.Renderer, MeshRenderer and SkinnedMeshRenderer: plain holders of materials (nothing is drawn).
// As in Unity, reading material/materials first gives the renderer its own copies of the shared materials.
using System.Linq;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        Material[] slots = new Material[0];
        bool instanced;

        public bool enabled { get; set; } = true;

        public Material[] sharedMaterials { get { return slots.ToArray(); } set { slots = value == null ? new Material[0] : value.ToArray(); instanced = false; } }
        public Material sharedMaterial
        {
            get { return slots.Length > 0 ? slots[0] : null; }
            set { if (slots.Length == 0) slots = new Material[1]; slots[0] = value; instanced = false; }
        }

        void Instance()
        {
            if (instanced) return;
            for (int i = 0; i < slots.Length; i++)
                if (slots[i] != null) slots[i] = new Material(slots[i]) { name = slots[i].name + " (Instance)" };
            instanced = true;
        }

        public Material[] materials { get { Instance(); return slots.ToArray(); } set { sharedMaterials = value; instanced = true; } }
        public Material material
        {
            get
            {
                Instance();
                if (slots.Length == 0) slots = new Material[1];
                return slots[0] ?? (slots[0] = new Material((Shader)null));
            }
            set { sharedMaterial = value; instanced = true; }
        }
    }

    public partial class MeshRenderer : Renderer { }

    public partial class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
        public Mesh sharedMesh { get; set; }
    }
}
