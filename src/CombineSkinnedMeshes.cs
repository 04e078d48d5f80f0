/*
 * Merges every child MeshFilter into one skinned mesh on this object when combineChildren is
 * switched on, in edit mode too. AddGameObject records each source's shared mesh and transform,
 * creates an empty same-named GameObject to act as its bone, and hides the source. CombineMeshes
 * then concatenates the geometry, binds each source's vertices wholly to its own bone, and hands
 * bones, material and mesh to a SkinnedMeshRenderer. Start must have run first, since it creates
 * the lists both methods fill.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class CombineSkinnedMeshes : MonoBehaviour
{
    /// The material CompleteMesh should use.
    /// Make sure this material is compatible with the other materials you are using.
    public Material partMat;
    /// <summary>
    /// Inspector switch; Update runs the combine once and then clears it.
    /// </summary>
    public bool combineChildren;
    private List<UnityEngine.Transform> transforms;
    private List<GameObject> gameObjects;
    private Mesh mesh;
    private Mesh newMesh;
    private SkinnedMeshRenderer _renderer;
    private List<int> triangles;
    private List<Vector3> vertices;
    private List<Vector2> uv;
    private List<BoneWeight> weights;
    private List<Mesh> meshes;
    private GameObject trash;

    // Use this for initialization
    private void Start()
    {
        gameObjects = new List<GameObject>();
        mesh = new Mesh();
        newMesh = new Mesh();
        meshes = new List<Mesh>();
        transforms = new List<Transform>();
    }

    private void AddGameObject()
    {
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter i in meshFilters)
        {
            meshes.Add(i.sharedMesh);
            transforms.Add(i.transform);
            // The new object becomes the bone for this source; its index in gameObjects matches
            // the mesh's index in meshes and transforms.
            GameObject go = new GameObject(i.gameObject.name);
            gameObjects.Add(go);
            i.gameObject.SetActive(false);
        }
    }

    private void CombineMeshes()
    {
        triangles = new List<int>();
        vertices = new List<Vector3>();
        uv = new List<Vector2>();
        weights = new List<BoneWeight>();
        int vCount = 0;
        int i;
        int ind = 0;
        BoneWeight[] eWeights = new BoneWeight[vCount];
        newMesh = new Mesh();
        int baseTri = 0;
        //create a transform array to hold the children bones of the combined mesh
        Transform[] gameObjs = new Transform[gameObjects.Count];
        Matrix4x4[] bindPoses = new Matrix4x4[gameObjects.Count];
        Mesh[] temp = meshes.ToArray();
        foreach (Mesh mF in temp)
        { //combine the meshes, with the skinned mesh we have to set our bone weights
            foreach (Vector3 vert in mF.vertices)
                vertices.Add(vert);

            foreach (Vector2 uvs in mF.uv)
                uv.Add(uvs);

            // Indices are offset by the vertices already added: if the first mesh had 24 vertices,
            // index 0 of the second mesh becomes 24.
            foreach (int tri in mF.triangles)
                triangles.Add(tri + baseTri);

            vCount = mF.vertices.Length;
            //we need to parent each mesh to the CompleteMesh gameobject
            i = 0;
            eWeights = new BoneWeight[vCount];
            i = 0;
            while (i < vCount)
            { //create boneweights
                // Every vertex of mesh number ind is bound fully to bone number ind, so moving
                // that bone moves exactly that part.
                eWeights[i].boneIndex0 = ind;
                eWeights[i].weight0 = 1;
                weights.Add(eWeights[i]);
                i++;
            }
            newMesh.vertices = vertices.ToArray();
            newMesh.uv = uv.ToArray();
            baseTri = vertices.Count;
            gameObjs[ind] = gameObjects[ind].transform;
            gameObjs[ind].parent = transform;
            // The bind pose is taken while the bone sits at this object's origin with no rotation.
            // Only after that does the bone take the source's local position, rotation and scale,
            // which is what places the part.
            gameObjs[ind].localRotation = Quaternion.identity;
            gameObjs[ind].localPosition = Vector3.zero;
            bindPoses[ind] = gameObjs[ind].worldToLocalMatrix * transform.localToWorldMatrix;
            gameObjects[ind].transform.localPosition = transforms[ind].localPosition;
            gameObjects[ind].transform.localRotation = transforms[ind].localRotation;
            gameObjects[ind].transform.localScale = transforms[ind].localScale;
            ind++;
        }

        // Triangles are assigned after all vertices, since their indices must refer to vertices
        // the mesh already holds.
        newMesh.triangles = triangles.ToArray();
        newMesh.RecalculateNormals();
        // One weight was added per vertex, so the weight count equals the mesh's vertex count.
        newMesh.boneWeights = weights.ToArray();
        newMesh.bindposes = bindPoses;
        newMesh.RecalculateBounds();
        newMesh.Optimize();
        mesh.Clear();
        mesh = newMesh;
        _renderer = GetComponent<SkinnedMeshRenderer>();

        if (_renderer == null)
        {
            gameObject.AddComponent<SkinnedMeshRenderer>();
            _renderer = GetComponent<SkinnedMeshRenderer>();
        }

        _renderer.bones = gameObjs;
        _renderer.material = partMat;
        _renderer.sharedMesh = mesh;
    }

    // Update is called once per frame
    private void Update()
    {
        if (combineChildren)
        {
            AddGameObject();
            CombineMeshes();
            combineChildren = false;
        }
    }
}
