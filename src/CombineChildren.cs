using UnityEngine;
using System.Collections;

/// <summary>
/// Merges child meshes, one combined mesh per shared material, and hides the original renderers.
/// With no usable children nothing changes.
/// </summary>
[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour {
	/// This script combines child meshes into a single mesh upon Start().
	///
	/// Different materials will create different combined meshes.
	
	/// This option has a far longer preprocessing time at startup but leads to better runtime performance.
	public bool generateTriangleStrips = true;
	
	void Start () {	
		Component[] filters = GetComponentsInChildren (typeof (MeshFilter));
		
		// Vertices are moved into this object's local space so the combined mesh sits under its
		// transform.
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		
		Hashtable materialToMesh = new Hashtable ();
		
		for (int i=0;i<filters.Length;i++) {
			MeshFilter filter = (MeshFilter)filters[i];
			MeshRenderer curRenderer = filters[i].GetComponent<MeshRenderer>();
			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance ();
			instance.mesh = filter.sharedMesh;
			// Disabled renderers and filters without a mesh are left untouched.
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null) {
				instance.transform = myTransform * filter.transform.localToWorldMatrix;
				
				Material[] materials = curRenderer.sharedMaterials;
				for (int m=0;m<materials.Length;m++) {
					// Extra materials reuse the last submesh. Example: 3 materials on 2 submeshes
					// puts material 2 on submesh 1.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
									
					// Keyed by material, so children sharing a material merge into one mesh.
					ArrayList objects = (ArrayList)materialToMesh[materials[m]];
					if (objects != null) {
						objects.Add (instance);
					}
					else {
						objects = new ArrayList ();
						objects.Add (instance);
						materialToMesh.Add (materials[m], objects);
					}
				}
	
				// The original renderer is hidden so it is not drawn twice. Its object and other
				// components stay.
				curRenderer.enabled = false;
			}
		}
		
		foreach (DictionaryEntry de in materialToMesh) {
			ArrayList elements = (ArrayList)de.Value;
			MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));
		
			// We have a maximum of one material, so just attach the mesh to our own game object
			if (materialToMesh.Count == 1) {
				// Make sure we have a mesh filter & renderer
				if (GetComponent (typeof (MeshFilter)) == null)
					gameObject.AddComponent (typeof (MeshFilter));
				
				MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
				if (meshRenderer == null)
				{
					meshRenderer = gameObject.AddComponent<MeshRenderer>();
				}
					
				MeshFilter meshFilter = (MeshFilter)GetComponent (typeof (MeshFilter));
				meshFilter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
				meshRenderer.material = (Material)de.Key;
				meshRenderer.enabled = true;
				
			// We have multiple materials to take care of, build one mesh / gameobject for each material
			// and parent it to this object
			} else {
				// The identity local transform keeps the local-space vertices aligned with this
				// object.
				GameObject go = new GameObject("Combined mesh");
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent<MeshRenderer>().material = (Material)de.Key;
				MeshFilter filter = (MeshFilter)go.GetComponent(typeof (MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
			}
		}
	}
}
