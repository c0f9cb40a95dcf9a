/*
 * Shows the player's current score as "Score: n", rounded up, rewriting the text only when the
 * score differs from the cached gameScore.
 */
using UnityEngine;
using System;
using System.Reactive.Disposables;

[RequireComponent(typeof(TextMesh))]
public class WelcomeCurrentScore : MonoBehaviour
{
	CompositeDisposable _subscriptions;
	public double gameScore;
	public TextMesh textMesh;

	void Awake()
	{
		textMesh = transform.GetComponent<TextMesh>();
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
			// With gameScore at its default 0, a score of exactly 0 leaves the text unchanged
			// until the score first moves.
			if(GameManager.Player.GameScore != gameScore)
			{
				gameScore = GameManager.Player.GameScore;
				textMesh.text = "Score: {0}".Fmt((int)Math.Ceiling(gameScore));
			}
		}
	}
}
