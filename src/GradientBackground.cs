using UnityEngine;
using System.Collections;

/// <summary>
/// The background behind the world map and the levels: a mesh whose upper vertices carry the top
/// colour and whose lower ones the bottom colour.
/// </summary>
public class GradientBackground : MonoBehaviour {
	
	public static GradientBackground INSTANCE;
	
	// Layer the background is drawn on; Toplimit puts itself on it.
	public int gradientLayer;
	
	private Mesh mesh;
	
	void Awake () {
		INSTANCE = this;
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter == null) {
			filter = gameObject.AddComponent<MeshFilter>();
		}
		mesh = filter.mesh;
		if (mesh.vertexCount == 0) {
			// A quad: two bottom vertices, then two top ones.
			mesh.vertices = new Vector3[] { new Vector3(-1, -1, 0), new Vector3(1, -1, 0), new Vector3(-1, 1, 0), new Vector3(1, 1, 0) };
			mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
		}
	}
	
	public void updateColors (Color top, Color bottom) {
		Vector3[] vertices = mesh.vertices;
		float minY = float.MaxValue;
		float maxY = float.MinValue;
		foreach (Vector3 v in vertices) {
			minY = Mathf.Min(minY, v.y);
			maxY = Mathf.Max(maxY, v.y);
		}
		Color[] colors = new Color[vertices.Length];
		for (int i = 0; i < vertices.Length; i++) {
			colors[i] = vertices[i].y > (minY + maxY) / 2 ? top : bottom;
		}
		mesh.colors = colors;
	}
}
