using UnityEngine;
using System.Reactive.Disposables;

public class Banner : MonoBehaviour
{
    private CompositeDisposable _subscriptions;

    #region Event Functions
    private void Awake()
    {
    }

    /// <summary>
    /// This is recreated on every enable because OnDisable disposes the previous composite.
    /// </summary>
    private void OnEnable()
    {
        _subscriptions = new CompositeDisposable();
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
