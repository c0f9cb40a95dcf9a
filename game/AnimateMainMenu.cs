using UnityEngine;
using System.Reactive.Disposables;

public class AnimateMainMenu : MonoBehaviour
{
    private CompositeDisposable _subscriptions;

    #region Event Functions
    // Use this for initialization.
    private void Awake()
    {
    }

    /// <summary>
    /// A new composite is made on each enable because OnDisable disposes it, and a disposed
    /// composite cannot hold later subscriptions.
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

    // GUI paint callback.
    private void OnGUI()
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
