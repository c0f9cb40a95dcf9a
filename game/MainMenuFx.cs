/*
 * Unity component whose code only creates an empty CompositeDisposable on enable and disposes it
 * on disable. Every other lifecycle method is empty.
 */
using UnityEngine;
using System.Reactive.Disposables;

public class MainMenuFx : MonoBehaviour
{
    CompositeDisposable _subscriptions;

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
	
    // Update is called once per frame
    void Update()
    {
	
    }

    void LateUpdate()
    {
    }

    void FixedUpdate()
    {
    }
}
