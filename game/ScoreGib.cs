/*
 * Floating score sprite. When enabled it picks a random upward speed, and Update moves it up by
 * that amount every frame. SetVars picks a tint from Rules.GibColors and an atlas sprite for the
 * score, then fades the sprite in over 0.3 s, holds it for 1 s and fades it out over 1 s. At the
 * end it destroys its own game object.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Linq;
using UnityEngine;

public class ScoreGib : MonoBehaviour
{
    CompositeDisposable _subscriptions;
    Color _color = new Color(1f,0f,0f,1f);
    Mesh _mesh;
    float _speed;

    void Awake()
    {
    }

    private void OnEnable()
    {
        _subscriptions = new CompositeDisposable();
        // The speed falls between 0.25 and 0.3 units per frame.
        _speed = 0.2f + UnityEngine.Random.Range(0.05f, 0.1f);
    }
    private void OnDisable()
    {
        _subscriptions.Dispose();
    }

    void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        transform.Translate(0.0f,_speed, 0.0f);
    }

    private void LateUpdate()
    {
    }

    private void FixedUpdate()
    {
    }

    public void SetVars(int score, int gibColor)
    {
        _color = Rules.GibColors[gibColor];
        SetUv(score);
    }

    void SetUv(int score)
    {
        string id;
        // Only the listed scores have their own atlas entries, keyed "o/" plus the score. Any
        // other value, such as 30, shows the o/5 sprite.
        switch (score)
        {
            case 5:
            case 10:
            case 15:
            case 20:
            case 25:
            case 40:
            case 50:
                id = Extensions.Fmt("o/{0}", score);
                break;
            default:
                id = "o/5";
                break;
        }
        _mesh = transform.GetMesh();
        _mesh.SetUV(Atlas2.Rects[id]);

        // subscribe to animate sprite
        SerialDisposable disposable = new SerialDisposable();
        // Adding the disposable to _subscriptions lets a disable stop the animation. Finally then
        // removes the entry and destroys the object, whether the sequence completed or was
        // cancelled.
        _subscriptions.Add(disposable);
        var obj = gameObject;
        disposable.Disposable = MonoBehaviourSingleton<RxHost>.Instance.Seconds
            .Animate(TimeSpan.FromSeconds(0.3))
                .Select(t =>
                    {
                        _mesh.SetTint(_color.Alpha(t));
                        return t;
                    })
            .Concat(MonoBehaviourSingleton<RxHost>.Instance.Seconds
            .Animate(TimeSpan.FromSeconds(1.0)))
            .Concat(MonoBehaviourSingleton<RxHost>.Instance.Seconds
            .Animate(TimeSpan.FromSeconds(1.0))
                .Select(t =>
                    {
                        _mesh.SetTint(_color.Alpha(1.0f - t));
                        return t;
                    }))
                .Finally(() =>
                    {
                        _subscriptions.Remove(disposable);
                        Destroy(obj);
                    })
                .Subscribe(t =>
                    {
                    });
    }
}
