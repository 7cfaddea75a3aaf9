// Replacement for MeshCombineUtility, the mesh-combine script from Unity's standard assets that
// CombineChildren calls: it merges meshes into one, each through its own matrix.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MeshCombineUtility
{
    // A value type: CombineChildren changes one after adding it to a list, and each list keeps
    // its own copy.
    public struct MeshInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    // Every instance's vertices go through its matrix, and the triangles of its sub-mesh are
    // appended, offset to where its vertices start. The result is a plain triangle list, so
    // generateStrips changes nothing.
    public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
    {
        var vertices = new List<Vector3>();
        var triangles = new List<int>();
        foreach (MeshInstance combine in combines.Where(c => c.mesh != null))
        {
            int offset = vertices.Count;
            vertices.AddRange(combine.mesh.vertices.Select(v => combine.transform.MultiplyPoint(v)));
            triangles.AddRange(combine.mesh.GetTriangles(combine.subMeshIndex).Select(i => i + offset));
        }
        return new Mesh { name = "Combined Mesh", vertices = vertices.ToArray(), triangles = triangles.ToArray() };
    }
}
