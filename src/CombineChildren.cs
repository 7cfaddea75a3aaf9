/*
 * Merges the meshes of this object and its children into one mesh per material when the scene
 * starts. Start gathers each MeshFilter that has a mesh and an enabled Renderer, and files one
 * mesh instance per material slot into a Hashtable keyed by material. It also hides the source
 * renderers. Each material group is then merged through MeshCombineUtility.Combine. With a single
 * material the result goes onto this object; otherwise each material gets a new child object.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour
{
	private void Start()
	{
		// The search includes this object's own MeshFilter as well as those of its children.
		Component[] componentsInChildren = GetComponentsInChildren(typeof(MeshFilter));
		Matrix4x4 worldToLocalMatrix = transform.worldToLocalMatrix;
		Hashtable hashtable = new Hashtable();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			MeshFilter meshFilter = (MeshFilter)componentsInChildren[i];
			Renderer renderer = componentsInChildren[i].GetComponent<Renderer>();
			MeshCombineUtility.MeshInstance meshInstance;
			meshInstance = new MeshCombineUtility.MeshInstance();
			meshInstance.mesh = meshFilter.sharedMesh;
			if (renderer != null && renderer.enabled && meshInstance.mesh != null)
			{
				// Maps each child's vertices into this object's local space, so the merged mesh
				// lines up when it sits on this object or on a child with an identity local
				// transform.
				meshInstance.transform = worldToLocalMatrix * meshFilter.transform.localToWorldMatrix;
				Material[] sharedMaterials = renderer.sharedMaterials;
				for (int j = 0; j < sharedMaterials.Length; j++)
				{
					// Clamps to the last submesh when there are more materials than submeshes; for
					// example, three materials on a two-submesh mesh give submesh indices 0, 1 and
					// 1.
					meshInstance.subMeshIndex = Math.Min(j, meshInstance.mesh.subMeshCount - 1);
					// The lookup returns null when this material has no group yet.
					ArrayList arrayList = (ArrayList)hashtable[sharedMaterials[j]];
					if (arrayList != null)
					{
						arrayList.Add(meshInstance);
					}
					else
					{
						arrayList = new ArrayList();
						arrayList.Add(meshInstance);
						hashtable.Add(sharedMaterials[j], arrayList);
					}
				}
				// Hides the source so its geometry is not drawn a second time by the merged mesh.
				renderer.enabled = false;
			}
		}
		foreach (DictionaryEntry item in hashtable)
		{
			ArrayList materialInstances = (ArrayList)item.Value;
			MeshCombineUtility.MeshInstance[] combines = (MeshCombineUtility.MeshInstance[])materialInstances.ToArray(typeof(MeshCombineUtility.MeshInstance));
			// With only one material, the merged mesh replaces this object's own mesh, and a
			// missing MeshFilter or MeshRenderer is added first.
			if (hashtable.Count == 1)
			{
				if (GetComponent(typeof(MeshFilter)) == null)
				{
					gameObject.AddComponent(typeof(MeshFilter));
				}
				if (!GetComponent("MeshRenderer"))
				{
					gameObject.AddComponent<MeshRenderer>();
				}
				MeshFilter ownMeshFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
				ownMeshFilter.mesh = MeshCombineUtility.Combine(combines, generateTriangleStrips);
				GetComponent<Renderer>().material = (Material)item.Key;
				GetComponent<Renderer>().enabled = true;
			}
			else
			{
				// Local scale, rotation and position are reset so the child adds no transform of
				// its own to the already local-space vertices.
				GameObject combinedMesh = new GameObject("Combined mesh");
				combinedMesh.transform.parent = transform;
				combinedMesh.transform.localScale = Vector3.one;
				combinedMesh.transform.localRotation = Quaternion.identity;
				combinedMesh.transform.localPosition = Vector3.zero;
				combinedMesh.AddComponent(typeof(MeshFilter));
				combinedMesh.AddComponent<MeshRenderer>();
				combinedMesh.GetComponent<Renderer>().material = (Material)item.Key;
				MeshFilter combinedMeshFilter = (MeshFilter)combinedMesh.GetComponent(typeof(MeshFilter));
				combinedMeshFilter.mesh = MeshCombineUtility.Combine(combines, generateTriangleStrips);
			}
		}
	}

	/// <summary>
	/// Passed on to MeshCombineUtility.Combine for every merged mesh.
	/// </summary>
	public bool generateTriangleStrips = true;
}
