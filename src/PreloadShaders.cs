/*
 * In Awake it builds one small two-sided quad. For each shader name in the list, it adds a child
 * at the local origin with scale one that renders that quad through a new material using the named
 * shader. All children share the same mesh.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreloadShaders : MonoBehaviour
{
	
	public List<string> shaders;
	
	void Awake ()
	{
		
		Mesh mesh = new Mesh();
		mesh.name = "generated rectangle";
		// Two sets of four corners of a 2×2 square, 0.02 apart in z.
		mesh.vertices = new Vector3[] {
			new Vector3(-1, -1, 0.01f),
			new Vector3(-1, 1, 0.01f),
			new Vector3(1, 1, 0.01f),
			new Vector3(1, -1, 0.01f),
			
			new Vector3(-1, -1, -0.01f),
			new Vector3(-1, 1, -0.01f),
			new Vector3(1, 1, -0.01f),
			new Vector3(1, -1, -0.01f)		
		};
		
		mesh.uv = new Vector2[] {
			new Vector2(0, 0),
			new Vector2(0, 1),
			new Vector2(1, 1),
			new Vector2(1, 0),
			
			new Vector2(0, 0),
			new Vector2(0, 1),
			new Vector2(1, 1),
			new Vector2(1, 0)
		};
		
		// The second pair of triangles reverses the winding of the first, so the quad is drawn
		// from both sides.
		mesh.triangles = new int[] { 0, 1, 2, 2, 3, 0,  0, 2, 1, 2, 0, 3};
		mesh.RecalculateNormals ();
		mesh.RecalculateBounds ();
		
		
		for (int i=0; i<shaders.Count; i++) {
			// Looks the shader up by its exact name; the child object takes the found shader's
			// name.
			Shader shader = Shader.Find(shaders[i]);
			
			GameObject shader_obj = new GameObject (shader.name);
			
			var meshFilter = shader_obj.AddComponent<MeshFilter>();
			meshFilter.mesh = mesh;
			
			Material mat = new Material (shader);
			var renderer = shader_obj.AddComponent<MeshRenderer>();
			renderer.material = mat;

			shader_obj.transform.parent = transform;
			shader_obj.transform.localPosition = Vector3.zero;
			shader_obj.transform.localScale = Vector3.one;

		}
	}
}
