/*
 * Shows the player's short name followed by "!", rewriting the text only when the name differs
 * from the cached nickname, whose default is a placeholder.
 */
using UnityEngine;
using System.Reactive.Disposables;

[RequireComponent(typeof(TextMesh))]
public class WelcomeNickname : MonoBehaviour
{
	CompositeDisposable _subscriptions;
	public TextMesh textMesh;
	public string nickname = "%username%";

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
			if(GameManager.Player.ShortName != nickname)
			{
				nickname = GameManager.Player.ShortName;
				textMesh.text = nickname + "!";
			}
		}
	}
}
