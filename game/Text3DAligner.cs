/*
 * Keeps a text mesh anchored by width: each frame it moves the object to the original x minus the
 * rounded half-width whenever that half-width changes.
 */
using UnityEngine;
using System.Reactive.Disposables;

[RequireComponent(typeof(TextMesh))]
public class Text3DAligner : MonoBehaviour
{
	CompositeDisposable _subscriptions;
	int _x;
	int _w;
	
	void Awake()
	{
		_x = transform.localPosition.x.RoundToInt();
	}

	void OnEnable()
	{
		_subscriptions = new CompositeDisposable();
	}
	
	void OnDisable()
	{
		_subscriptions.Dispose();
	}
	
	// Use this for initialization
	void Start ()
	{
		DoAlign();
	}
	
	// Update is called once per frame
	void Update ()
	{
		DoAlign();
	}
	
	void DoAlign()
	{
		int w = renderer.bounds.extents.x.RoundToInt();
		if(_w != w)
		{
			_w = w;
			// Example: _x 100 and extents 30.4 give w 30 and x 70. Since _w starts at 0, a
			// half-width that rounds to 0 never moves the text.
			var left = _x - w;
			transform.localPosition = Util2D.SetX(transform.localPosition, left);
		}
	}
	
	void LateUpdate ()
	{
	}
	
	void FixedUpdate ()
	{
	}
}
