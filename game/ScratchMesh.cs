/*
 * Points the shared mesh's UVs at the atlas rectangle named by sprite, on Awake and again on each
 * enable. The target UVs are computed first and compared with vertices 1 and 2, so a mesh already
 * showing this sprite is left untouched. A missing name logs a warning and falls back to the
 * "$empty" rect.
 */
using UnityEngine;
using System.Reactive.Disposables;

public class ScratchMesh : MonoBehaviour
{
	CompositeDisposable _subscriptions;
	public string sprite;
		
	void OnDrawGizmosSelected()
	{
		Gizmos.DrawIcon(transform.position, "cross.png");
	}

	void Awake()
	{
		SetSharedMesh();
	}

	void SetSharedMesh()
	{
		var mesh = transform.GetComponent<MeshFilter>().sharedMesh;
		if(mesh == null)
			return;

		var rect = Atlas2.Rects.GetOrElse(sprite ?? "sprite name needed", ()=>
		{
			Debug.LogWarning("MISSING:" + sprite);
			return Atlas2.Rects["$empty"];
		});
		const float unitSize = Atlas2.Side;
		float ux0 = rect.x/unitSize;
		float ux1 = (rect.width + rect.x)/unitSize;
		// V is taken as 1 minus the atlas y; with side 1024, rect y 0 and height 64, uy0 is 1 and
		// uy1 is 0.9375.
		float uy0 = 1 - rect.y/unitSize;
		float uy1 = 1 - (rect.y + rect.height)/unitSize;

		var uvs = mesh.uv;
		if(uvs[1][0].Eqv(ux0) && uvs[1][1].Eqv(uy0) &&
			uvs[2][0].Eqv(ux1) && uvs[2][1].Eqv(uy1)
			)
			return; // already set
		Util2D.SetUV(mesh, rect, Atlas2.Side);
		Util.Trace(sprite, "set");
	}

	void OnEnable()
	{
		_subscriptions = new CompositeDisposable();
		SetSharedMesh();
	}

	void OnDisable()
	{
		_subscriptions.Dispose();
	}
	
	// Use this for initialization
	void Start()
	{
	}
}
