using System;
using UnityEngine;
using System.Reactive.Disposables;

public class CloudAnimation : MonoBehaviour
{
    private CompositeDisposable _subscriptions;
    public float speed = 1;
    private int _width;
    private float _x;
    private Mesh _mesh;

    #region Event Functions
    private void Awake()
    {
        _mesh = transform.GetMesh();
        // Mesh width in whole units, taken as twice the rounded half-extent. An extent of 63.6
        // gives 128.
        _width = 2 * _mesh.bounds.extents.x.RoundToInt();
    }

    private void OnEnable()
    {
        // Re-read on each enable, so a re-enabled cloud resumes from where it stands.
        _x = transform.position.x;

        _subscriptions = new CompositeDisposable()
        {
            MonoBehaviourSingleton<RxHost>.Instance.Seconds.Subscribe(
                t =>
                {
                    // Once x plus width plus 1 is left of the screen's left half-width, the cloud
                    // jumps one past the right edge. Otherwise it drifts left by speed units per
                    // second.
                    if (_x.RoundToInt() + _width + 1 < -Screen.width/2) _x = Screen.width/2 + 1;
                    else _x -= Time.deltaTime*speed;
                    // X is rounded to whole units so the cloud moves in whole steps.
                    transform.localPosition = Util2D.SetX(transform.localPosition, _x.RoundToInt());
                })
        };
    }

    private void OnDisable()
    {
        _subscriptions.Dispose();
    }

    // Use this for initialization.
    private void Start()
    {
    }

    // Update event - called immediately prior to every frame.
    private void Update()
    {
    }

    // LateUpdate event - called immediately after every frame.
    private void LateUpdate()
    {
    }

    // FixedUpdate event - called immediately before every physics update.
    private void FixedUpdate()
    {
    }
    #endregion Event Functions
}
