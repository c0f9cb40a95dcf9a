/*
 * Sprite button that swaps its UVs between "-up", "-over" and "-down" atlas entries built from
 * prefix in Awake, and posts its button name to GameManager on click. A missing entry is traced
 * and drawn with the "$empty" rect.
 */
using UnityEngine;
using System.Reactive.Disposables;

[RequireComponent(typeof(Collider))]
public class SimpleSpriteButton : MonoBehaviour
{
	CompositeDisposable _subscriptions;
	public string button = "Play";
	public string prefix = "main/play-label";
	string up, over, down;
	Mesh _mesh;
		
	void SetLook(string look)
	{
		Util2D.SetUV(_mesh, Atlas2.Rects.GetOrElse(look, ()=>
		{
			Util.Trace(look, "no sprite");
			return Atlas2.Rects["$empty"];
		}), Atlas2.Side);
	}

	void OnMouseDown()
	{
		// There is no mouse-up handler, so the down look stays until the pointer leaves.
		SetLook(down);
		GameManager.PostButton(button);
	}
	
	void OnMouseEnter()
	{
		SetLook(over);
	}
	
	void OnMouseExit()
	{
		SetLook(up);
	}

	void Awake()
	{
		_mesh = gameObject.GetComponent<MeshFilter>().mesh;
		up = prefix + "-up";
		over = prefix + "-over";
		down = prefix + "-down";
	}
	
	void OnEnable()
	{
		_subscriptions = new CompositeDisposable();
	}
	
	void OnDisable()
	{
		_subscriptions.Dispose();
	}
}
