/*
 * Gives staggered feedback for a bucket change: AddOne and RemoveOne each fire n particle bursts
 * with matching sounds, 0.3 s apart, each one higher in pitch. Each pending timer is kept in
 * _subscriptions until it finishes, so disabling the component cancels the bursts still waiting.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using UnityEngine;
using System.Collections.Generic;

public class BucketFx : MonoBehaviour
{
    private CompositeDisposable _subscriptions;
    public ParticleEmitter addOne;
    public ParticleEmitter removeOne;
    public AudioSource addSound;
    public AudioSource removeSound;
    public float pitchStep;

    #region Event Functions
    private void OnEnable()
    {
        _subscriptions = new CompositeDisposable();
    }

    private void OnDisable()
    {
        _subscriptions.Dispose();
    }
    #endregion Event Functions

    public void AddOne(int n = 1)
    {
        DoFx(n, addSound, addOne);
    }

    public void RemoveOne(int n = 1)
    {
        DoFx(n, removeSound, removeOne);
    }

    // Private ----------
    private void DoFx(int n, AudioSource audioSrc, ParticleEmitter emitter)
    {
        // If n is zero or less, nothing is played.
        for (int ii = 0; ii < n; ++ii)
        {
            // Copied so each closure keeps its own index; with pitchStep 0.1 and n = 3, the
            // pitches are 1.0, 1.1 and 1.2 at 0, 0.3 and 0.6 s.
            int i = ii;
            var s = new SerialDisposable();
            _subscriptions.Add(s);

            s.Disposable =
                UnityRx.UnityTimer(TimeSpan.FromSeconds(ii*0.3))
                    .Do(x =>
                    {
                        emitter.Emit();
                        audioSrc.pitch = 1 + i*pitchStep;
                        audioSrc.Play();
                    })
                    .Finally(() => _subscriptions.Remove(s))
                    .Subscribe(_ => {});
        }
    }
}
