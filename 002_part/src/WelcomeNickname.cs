using UnityEngine;
using System.Disposables;
using Yarx;
using Yarx.Collections;

[RequireComponent(typeof(TextMesh))]
public class WelcomeNickname : MonoBehaviour
{
	CompositeDisposable _subscriptions;
	public TextMesh textMesh;
	/// <summary>
	/// Placeholder differs from real names, so the first Update writes the label.
	/// </summary>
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
		if(G.Player != null)
		{
			if(G.Player.ShortName != nickname)
			{
				nickname = G.Player.ShortName;
				textMesh.text = nickname + "!";
			}
		}
	}
}
