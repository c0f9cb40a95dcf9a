/*
 * Merges the meshes of every enabled child renderer into one mesh per shared material, so the
 * group draws with fewer meshes. FixedUpdate runs DoCombine n times and then disables the
 * component, so the work happens at the first physics step and not again. DoCombine gathers mesh
 * instances into a table keyed by material and hides each source renderer. It then builds either a
 * single mesh on this object, when there is one material, or one child object per material.
 */
using UnityEngine;

public class CombineChildren : MonoBehaviour {		
	public bool generateTriangleStrips = true;
	public int n = 1;

	/// Combine all children meshes, at the first physics step only.
	void FixedUpdate () {
		for(int i = 0; i < n; ++i)
			DoCombine();
		enabled = false;
	}

	void DoCombine () {
		Component[] filters  = GetComponentsInChildren (typeof(MeshFilter));
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		System.Collections.Hashtable materialToMesh = new System.Collections.Hashtable();
		
		for (int i=0;i<filters.Length;i++) {
			MeshFilter filter = (MeshFilter)filters[i];
			Renderer curRenderer = filters[i].renderer;
			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance ();
			instance.mesh = filter.sharedMesh;
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null) {
				// Maps the child's vertices into this object's local space, so the combined mesh
				// lines up when drawn under this transform.
				instance.transform = myTransform * filter.transform.localToWorldMatrix;
				
				Material[] materials = curRenderer.sharedMaterials;
				for (int m=0;m<materials.Length;m++) {
					// Material slot m uses submesh m, clamped to the last submesh; three materials
					// on a two-submesh mesh give indices 0, 1, 1.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
					
					System.Collections.ArrayList objects = (System.Collections.ArrayList)materialToMesh[materials[m]];
					if (objects != null) {
						objects.Add (instance);
					} else {
						objects = new System.Collections.ArrayList ();
						objects.Add (instance);
						materialToMesh.Add (materials[m], objects);
					}
				}
				
				// The source renderer is hidden so its geometry isn't drawn twice next to the
				// combined copy.
				curRenderer.enabled = false;
			}
		}
		
		foreach (System.Collections.DictionaryEntry de in materialToMesh) {
			System.Collections.ArrayList elements = (System.Collections.ArrayList)de.Value;
			MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));
			
			if(materialToMesh.Count == 1) {
				// We have to add the mesh filter after to avoid msgine filter OnDestroy deleting our mesh
				if (GetComponent(typeof(MeshFilter)) == null)
					gameObject.AddComponent(typeof(MeshFilter));
				if (!GetComponent("MeshRenderer"))
					gameObject.AddComponent("MeshRenderer");

				MeshFilter groupFilter = (MeshFilter)GetComponent (typeof(MeshFilter));
				groupFilter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
				renderer.material = (Material)de.Key;
				renderer.enabled = true;
			}
			else {
				GameObject go = new GameObject("Combined mesh");
				
				// An identity local transform keeps the child aligned with this object, whose
				// local space the combined vertices already use.
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent("MeshRenderer");
				
				go.renderer.material = (Material)de.Key;
				MeshFilter groupFilter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
				groupFilter.mesh = MeshCombineUtility.Combine (instances, generateTriangleStrips);
			}
		}
	}
}
