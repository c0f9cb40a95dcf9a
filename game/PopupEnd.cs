/*
 * Popup component that exposes two TextMesh fields, col1 and col2. Its own code only creates a
 * CompositeDisposable on enable and disposes it on disable.
 */
using System.Reactive.Disposables;
using UnityEngine;

public class PopupEnd : MonoBehaviour
{
    CompositeDisposable _subscriptions;
    public TextMesh col1;
    public TextMesh col2;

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

    void OnGUI()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void LateUpdate()
    {
    }

    private void FixedUpdate()
    {
    }
}
