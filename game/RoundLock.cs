/*
 * Unlock plays an unlock effect. After a half-second delay on RxHost's Seconds stream it plays the
 * sound once, while the lock shakes sideways around its starting x according to curve and then
 * deactivates its game object. Both subscriptions sit in _subscriptions, so disabling the object
 * cancels whatever is still running.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Linq;
using UnityEngine;

public class RoundLock : MonoBehaviour
{
    CompositeDisposable _subscriptions;
    public AudioSource unlockSound;
    /// <summary>
    /// By default the curve eases from 3 at time 0 to −3 at time 1, so each sample shifts x by at
    /// most 3 units either way.
    /// </summary>
    public AnimationCurve curve = AnimationCurve.EaseInOut(0.0f, 3.0f, 1.0f, -3.0f);

    void Awake()
    {
    }

    private void OnEnable()
    {
        _subscriptions = new CompositeDisposable();
    }
    private void OnDisable()
    {
        _subscriptions.Dispose();
    }

    void Start()
    {
    }

    public void Unlock()
    {
        _subscriptions.Add(
            MonoBehaviourSingleton<RxHost>.Instance
                .Seconds
                .UnityDelay(0.5.Sec())
                .Take(1)
                .Subscribe(i =>
                    {
                        if (unlockSound != null) 
                            unlockSound.Play();
                    }));

        // animate lock position, then disable
        var x = transform.localPosition.x;
        var y = transform.localPosition.y;
        var z = transform.localPosition.z;
        // Each sample of ten repeated 0.2-second PingPong runs is fed into curve against the x
        // captured above. Finally deactivates the object when the sequence ends or is disposed.
        _subscriptions.Add(
            MonoBehaviourSingleton<RxHost>.Instance
                .Seconds
                .PingPong(TimeSpan.FromSeconds(0.2))
                .Repeat(10)
                .Finally(() =>
                        gameObject.active = false)
                .Subscribe(t =>
                    {
                        transform.localPosition = new Vector3(x + curve.Evaluate(t), y, z);
                    }));
    }
}
