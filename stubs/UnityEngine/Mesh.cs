// Stand-in for Unity's engine: Mesh, vertices and triangles only.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];

		// Joins the meshes, their vertices moved through their matrices and their triangles renumbered.
		public void CombineMeshes(CombineInstance[] combine)
		{
			var v = new List<Vector3>();
			var t = new List<int>();
			foreach (CombineInstance c in combine)
			{
				if (c.mesh == null) continue;
				int offset = v.Count;
				t.AddRange(c.mesh.triangles.Select(i => i + offset));
				v.AddRange(c.mesh.vertices.Select(p => c.transform.MultiplyPoint3x4(p)));
			}
			vertices = v.ToArray();
			triangles = t.ToArray();
		}
	}
}
