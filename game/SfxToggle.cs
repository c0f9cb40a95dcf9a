/*
 * Mute toggle: on start and on each click it sets the global listener volume to 0 or 0.75 and
 * swaps the sprite to match the player's Mute flag. Clicks do nothing while no player exists.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class SfxToggle : MonoBehaviour
{
	Mesh _mesh;
	public string spriteOn;
	public string spriteMute;
	
	void Start ()
	{
		// Reading mesh rather than sharedMesh gives this object its own mesh copy, so UV swaps
		// stay on this button.
		_mesh = transform.GetComponent<MeshFilter>().mesh;
		if(GameManager.Player != null && GameManager.Player.Mute)
		{
			AudioListener.volume = 0;
			SetLook(spriteMute);
		}
		else
		{
			AudioListener.volume = 0.75f;
			SetLook(spriteOn);
		}
	}

	void OnMouseDown ()
	{
		if(GameManager.Player != null)
		{
			if(GameManager.Player.Mute)
			{
				GameManager.Player.Mute = false;
				AudioListener.volume = 0.75f;
				SetLook(spriteOn);
			}
			else
			{
				GameManager.Player.Mute = true;
				AudioListener.volume = 0;
				SetLook(spriteMute);
			}
		}
	}
	
	void SetLook(string look)
	{
		Util2D.SetUV(_mesh, Atlas2.Rects.GetOrElse(look, ()=>
		{
			Util.Trace(look, "no sprite");
			return Atlas2.Rects["$empty"];
		}), Atlas2.Side);
	}
}
