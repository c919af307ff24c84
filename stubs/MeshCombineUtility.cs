// Stand-in for the standard assets' mesh combiner: one mesh from many, each instance's vertices
// moved by its matrix and the triangles of its submesh renumbered past the vertices before it.
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
    public class MeshInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    // The result is a triangle list, whatever generateStrips says.
    public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
    {
        var vertices = new List<Vector3>();
        var triangles = new List<int>();
        foreach (MeshInstance combine in combines)
        {
            if (combine.mesh == null) continue;
            int offset = vertices.Count;
            foreach (Vector3 v in combine.mesh.vertices) vertices.Add(combine.transform.MultiplyPoint(v));
            foreach (int index in combine.mesh.GetTriangles(combine.subMeshIndex)) triangles.Add(index + offset);
        }
        return new Mesh { name = "Combined Mesh", vertices = vertices.ToArray(), triangles = triangles.ToArray() };
    }
}
