/*
 * Runs in edit mode and play mode, letting scene objects reshape this object's mesh. OnEnable
 * creates one child GameObject tagged "handle" at each vertex's world position. Every Update
 * copies each handle's local position back into its vertex and refreshes the mesh. OnDisable
 * destroys the handles again.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class VertHandler : MonoBehaviour
{
    private Mesh mesh;
    private Vector3[] verts;
    private Vector3 vertPos;
    private GameObject[] handles;

    private void OnEnable()
    {
        // Uses MeshFilter.mesh, so the edits apply to this renderer's mesh instance.
        this.mesh = base.GetComponent<MeshFilter>().mesh;
        this.verts = this.mesh.vertices;
        this.handles = new GameObject[this.verts.Length];
        for (int i = 0; i < this.verts.Length; i++)
        {
            this.vertPos = base.transform.TransformPoint(this.verts[i]);
            GameObject handle = new GameObject("handle");
            handle.transform.position = this.vertPos;
            // Parenting after placement keeps the world position, so each handle's local position
            // equals its vertex's original local coordinate.
            handle.transform.parent = base.transform;
            // The "handle" tag has to exist in the project, or assigning it throws.
            handle.tag = "handle";
            this.handles[i] = handle;
            print(this.vertPos);
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < this.handles.Length; i++)
        {
            // DestroyImmediate is required in edit mode. This removes this object's handles.
            UnityEngine.Object.DestroyImmediate(this.handles[i]);
        }
    }

    private void Update()
    {
        for (int i = 0; i < this.verts.Length; i++)
        {
            // Each vertex follows the handle made for it.
            this.verts[i] = this.handles[i].transform.localPosition;
        }
        this.mesh.vertices = this.verts;
        // Bounds and normals are recomputed so culling and lighting follow the moved vertices.
        this.mesh.RecalculateBounds();
        this.mesh.RecalculateNormals();
    }
}
