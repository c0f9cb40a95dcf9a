/*
 * Sprite button with up, over and down looks plus an enabled state: while disabled, mouse events
 * change nothing and no button is posted. A "-disabled" look is used only if the atlas has one;
 * otherwise Disable leaves the current look in place. Enable always restores the up look.
 */
using UnityEngine;
using System.Reactive.Disposables;

public class SpriteButton : MonoBehaviour
{
	CompositeDisposable _subscriptions;
	public string button = "Play";
	public string prefix = "main/play-label";
	string up, over, down, disabled;
	bool _disabled;
	Mesh _mesh;

	public bool IsEnabled()
	{
		return !_disabled;
	}
		
	public void Disable()
	{
		// Repeat calls return early, so the look only changes on a real state change.
		if(_disabled)
			return;
		_disabled = true;
		if(disabled != null)
			SetLook(disabled);
	}
	
	public void Enable()
	{
		if(!_disabled)
			return;
		_disabled = false;
		SetLook(up);
	}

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
		if(!_disabled)
		{
			SetLook(down);
			GameManager.PostButton(button);
		}
	}
	
	void OnMouseEnter()
	{
		if(!_disabled)
			SetLook(over);
	}
	
	void OnMouseExit()
	{
		if(!_disabled)
			SetLook(up);
	}

	void Awake()
	{
		_mesh = gameObject.GetComponent<MeshFilter>().mesh;
		up = prefix + "-up";
		over = prefix + "-over";
		down = prefix + "-down";
		var disabledPrefix = prefix + "-disabled";
		// The disabled look stays null when the atlas lacks the entry, and Disable checks for that
		// before changing the look.
		if(Atlas2.Rects.ContainsKey(disabledPrefix))
			disabled = disabledPrefix;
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
	}
		
	// Update is called once per frame
	void Update ()
	{
	}
	
	void LateUpdate ()
	{
	}
	
	void FixedUpdate ()
	{
	}
}
