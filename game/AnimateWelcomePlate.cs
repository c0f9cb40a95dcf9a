using System.Reactive.Disposables;
using UnityEngine;

/// <summary>
/// Unity adds a MeshFilter automatically when this component is attached.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
public class AnimateWelcomePlate : MonoBehaviour
{
    #region Fields
    private CompositeDisposable _subscriptions;
    #endregion Fields

    #region Event Functions
    // Use this for initialization.
    private void Start()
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
