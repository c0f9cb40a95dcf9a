/*
 * Drives the letter board: a password row and a grid of word slots, each slot a run of quads whose
 * UVs are set per letter from the atlas. Awake records a (mesh, vertex offset) pointer per word
 * slot and whites out vertex colors. GridInit then draws every letter hidden, reveals words the
 * player already found and shows password letters already hinted. SetWord, SetHint and the flash
 * methods locate a word's quads through GetPointer, and flash animations live in a
 * CompositeDisposable tied to the enabled state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Linq;

public class Tableau : MonoBehaviour
{
	CompositeDisposable _subscriptions;
	public MeshFilter password, grid;
	string[] _allNoPass;
	string _pass;

	/// <summary>
	/// Each pointer holds a mesh and the first vertex of a word's slot; letter k of that word
	/// starts at that offset plus 4k.
	/// </summary>
	List<KeyValuePair<Mesh, int>> Pointers{get;set;}
	KeyValuePair<Mesh, int> PassPointer{get;set;}
	
	void Awake()
	{
		Pointers = new List<KeyValuePair<Mesh, int>>();
		PassPointer = new KeyValuePair<Mesh, int>(password.mesh, 0);
		AddGridMesh(grid.mesh, 5, 10, 6);
		
		password.mesh.colors = new Color[password.mesh.vertexCount].Select(_=>Color.white).ToArray();
		grid.mesh.colors = new Color[grid.mesh.vertexCount].Select(_=>Color.white).ToArray();
	}

	void OnEnable()
	{
		_subscriptions = new CompositeDisposable();
	}
	
	void OnDisable()
	{
		_subscriptions.Dispose();
	}
	
	void AddGridMesh(Mesh mesh, int cols, int rows, int lettersInCol)
	{
		for(int i = 0; i < cols; ++i)
			for(int j = 0; j < rows; ++j)
				Pointers.Add(new KeyValuePair<Mesh, int>(mesh, 4 * lettersInCol * (i + j * cols)));
	}

	public void GridInit(string[] allNoPass, string pass)
	{
		_allNoPass = allNoPass;
		_pass = pass;
		for(int i = 0; i < allNoPass.Length; ++i)
		{
			var parts = DawgUtil.DeconstructWordQu(allNoPass[i]);
			for(int j = 0; j < 6; ++j)
			{
				// Word i of allNoPass uses Pointers[i], so the list order must match the caller's
				// word order.
				var ptr = Pointers[i];
				// All six slots are written: letters inside the word show "?" and slots past its
				// end get the "0" tile.
				SetPart(j, ptr, false, parts, false);
			}
		}
		var passParts = DawgUtil.DeconstructWordQu(pass);
		for(int i = 0; i < 7; ++i)
		{
			SetPart(i, PassPointer, true, passParts, false);
		}
		foreach(var kv in GameManager.Player.SeedDerivations)
		{
			if(kv.Value)
				SetWord(kv.Key);
		}
		var hintedParts = GameManager.Player.PassParts;
		for(int i = 0; i < hintedParts.Length; ++i)
		{
			if(hintedParts[i])
				SetHint(i, false);
		}
	}

	static void SetParts(int partIndex, int count, bool pass, KeyValuePair<Mesh, int> pointer, string word)
	{
		var parts = DawgUtil.DeconstructWordQu(word);
		for(int i = partIndex; i < partIndex + count; ++i)
			SetPart(i, pointer, pass, parts, true);
	}

	KeyValuePair<Mesh, int> GetPointer(string word)
	{
		// A word that is neither the password nor in _allNoPass gives index -1, which the list
		// indexer rejects with an exception.
		return word == _pass ? PassPointer : Pointers[Array.FindIndex(_allNoPass, x=>x == word)];
	}

	public void SetHint(int i, bool doHilite = true)
	{
		SetParts(i, 1, true, PassPointer, _pass);
		if(doHilite)
			FlashHint(i, Color.green, TimeSpan.FromSeconds(2.0));
	}

	public void SetWord(string word)
	{
		int len = DawgUtil.LengthQu(word);
		var ptr = GetPointer(word);
		SetParts(0, len, word == _pass, ptr, word);
	}

	static void SetPart(int partIndex, KeyValuePair<Mesh, int> pointer, bool pass, IList<string> parts, bool open)
	{
		var atlas = Atlas2.Rects;
		string prefix = pass ? "med/" : "sm/";
		int ptr = pointer.Value + 4 * partIndex;
		// Slots beyond the word use the "0" tile; inside it, open shows the real letter and closed
		// shows "?".
		var rect = partIndex < parts.Count ? open ? atlas[prefix + parts[partIndex]] : atlas[prefix + "?"] : atlas[prefix + "0"];
		Util2D.SetUV(pointer.Key, rect, Atlas2.Side, ptr);
	}

	public void FlashHint(int partIndex, Color color, TimeSpan time)
	{
		var mesh = PassPointer.Key;
		var offs = PassPointer.Value;
		AnimateRx.FlashMesh(mesh, offs + 4 * partIndex, 4, Color.white, color, time, _subscriptions, AnimateRx.Trapezoid);
	}
	
	public void SetFlash(string word, Color color, TimeSpan time)
	{
		var pointer = GetPointer(word);
		var len = DawgUtil.LengthQu(word);
		var mesh = pointer.Key;
		var offs = pointer.Value;
		AnimateRx.FlashMesh(mesh, offs, 4 * len, Color.white, color, time, _subscriptions, AnimateRx.Trapezoid);
	}
	
	public TimeSpan ShowUnused()
	{
		GameManager.Player.GridWasShowed = true;
		var result = 3.Sec();
		// Unused words are the derivations the player has not found yet.
		var words = GameManager.Player.SeedDerivations.Where(kv=>kv.Value == false).Select(kv=>kv.Key).ToArray();
		if(words.Length == 0)
			return TimeSpan.Zero;

		Mesh mesh = null;
		var pointers = words.Select(w=>Tuple.Create(GetPointer(w), DawgUtil.LengthQu(w))).SelectMany(mpl=>{
			// The mesh ends as the last word's mesh; the ToArray below forces this lambda to run
			// before the null check.
			mesh = mpl.Item1.Key;
			var ptr = mpl.Item1.Value;
			int len = mpl.Item2;
			var spans = new int[len];
			for(int i = 0; i < len; ++i)
				spans[i] = ptr + i * 4;
			return spans;
		}).ToArray();
		if(mesh == null)
			return TimeSpan.Zero;
		
		foreach(var word in words)
			SetWord(word);
		
		var hilite = new Color(0.5f, 1, 0.5f, 1);
		var subscription = new SerialDisposable();
		_subscriptions.Add(subscription);
		subscription.Disposable = UnityRx.Animate(RxHost.Instance.Seconds, result)
			.Select(AnimateRx.Trapezoid)
			.Finally(()=> _subscriptions.Remove(subscription))
			.Subscribe(t=>
		{
			var color = Color.Lerp(Color.white, hilite, t);
			// The tint is skipped whenever the lerped color equals the highlight, as at full t.
			if(!color.Eqv(hilite))
				Util2D.SetTint(mesh, color, pointers);
		});
		return result;
	}
}
