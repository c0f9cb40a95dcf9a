/*
 * Shows the player's score, dart, golden dart and hint counts on text meshes and, once the
 * password is found, animates in the next-round panel. Each counter is cached and rewritten only
 * when the player's value changes. Start fills the level and round line and may switch straight to
 * the next-round state. Animations are held in a CompositeDisposable made in OnEnable and disposed
 * in OnDisable, which stops them if the plate is disabled.
 */
using UnityEngine;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;

public class ScorePlate : MonoBehaviour
{
	CompositeDisposable _subscriptions;
	public SimpleSpriteButton toMain;
	public TextMesh goldens;
	public TextMesh darts;
	public TextMesh hints;
	public TextMesh score;
	public TextMesh stats;
	public RoundLock roundLock;
	public GameObject nextRound;
	/// <summary>
	/// The -1 values make the first DoSetText write every label, since real counts are not
	/// negative.
	/// </summary>
	int _score = -1;
	int _goldens = -1;
	int _darts = -1;
	int _hints = -1;
	
	void Awake()
	{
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
		// level and round indices are 0-based
		stats.text = "Level: {0} of {1} / Round: {2} of {3}"
			.Fmt(1 + GameManager.Player.CurrentLevel(), PlayerState.Levels, 1 + GameManager.Player.CurrentRound(), PlayerState.RoundsPerLevel);
		DoSetText();
		if(GameManager.Player.GotPassword) // got it
			ReconfigureToNextRound();
	}
	
	// Update is called once per frame
	void Update ()
	{
		DoSetText();
	}
	
	void DoSetText()
	{
		// The score label is rewritten when the score is at or above the cached value, so a lower
		// score leaves the shown text unchanged.
		if(GameManager.Player.GameScore >= _score)
		{
			_score = (int)GameManager.Player.GameScore;
			score.text = "{0}: {1}".Fmt(GameManager.Player.ShortName, _score);
		}
		if((int)GameManager.Player.GoldenDarts != _goldens)
		{
			_goldens = (int)GameManager.Player.GoldenDarts;
			goldens.text = "{0}".Fmt(_goldens);
		}
		if((int)GameManager.Player.Darts != _darts)
		{
			_darts = (int)GameManager.Player.Darts;
			darts.text = "{0}".Fmt(_darts);
		}
		if((int)GameManager.Player.Hints != _hints)
		{
			_hints = (int)GameManager.Player.Hints;
			hints.text = "{0}".Fmt(_hints);
		}
	}
	
	public void ReconfigureToNextRound()
	{
		// An active panel means this already ran; returning avoids stacking a second pair of
		// animations.
		if(nextRound.active)
			return;

		var subscription1 = new SerialDisposable();
		var subscription2 = new SerialDisposable();
		_subscriptions.Add(subscription1);
		_subscriptions.Add(subscription2);

		nextRound.active = true;
		var homeX = nextRound.transform.position.x;
		var homeY = nextRound.transform.position.y;
		var homeZ = nextRound.transform.position.z;
		var mText = nextRound.transform.GetComponent<MeshFilter>().mesh;

		var ease = AnimationCurve.EaseInOut(0, 0, 1, 1);
		subscription1.Disposable = UnityRx.Animate(RxHost.Instance.Seconds, 2.Sec())
			.Finally(()=> _subscriptions.Remove(subscription1))
			.Subscribe(t =>
			{
				// Position is recomputed from the stored home x on every tick, offset by up to 100
				// units as the eased t rises.
				float newX = homeX + 100f * ease.Evaluate(t);
				nextRound.transform.position = new Vector3(newX, homeY, homeZ);
			});
		subscription2.Disposable = UnityRx.Animate(RxHost.Instance.Seconds, 1.Sec())
			.Finally(()=> _subscriptions.Remove(subscription2))
			.Subscribe(t =>
			{
				if(mText)
					Util2D.SetTint(mText, new Color(1, 1, 1, t));
			});

		roundLock.Unlock();
		stats.gameObject.active = false;
	}

	void LateUpdate()
	{
	}
	
	void FixedUpdate()
	{
	}
}
