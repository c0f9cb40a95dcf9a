/*
 * Each frame copies the player's best score into bestScore and shows it as "Best: n", rounded up,
 * blanking the text while it is 999 or less.
 */
using UnityEngine;
using System;
using System.Reactive.Disposables;

[RequireComponent(typeof(TextMesh))]
public class WelcomeBestScore : MonoBehaviour
{
	CompositeDisposable _subscriptions;
	public double bestScore;
	public TextMesh textMesh;

	void Awake()
	{
		textMesh = transform.GetComponent<TextMesh>();
	}

	void Start()
	{
		textMesh.text = string.Empty;
	}
	
	void OnEnable()
	{
		_subscriptions = new CompositeDisposable();
	}

	void OnDisable()
	{
		_subscriptions.Dispose();
	}

	void Update()
	{
		if(GameManager.Player != null)
		{
			bestScore = GameManager.Player.BestGameScore;
			if(GameManager.Player.BestGameScore <= 999)
				textMesh.text = string.Empty;
			else
				textMesh.text = "Best: {0}".Fmt((int)Math.Ceiling(bestScore));
		}
	}
}
