using System;
using System.Reactive.Subjects;
using UnityEngine;

/// <summary>
/// Turns the frames into streams: Seconds ticks Time.time in every Update, FixedSeconds in every
/// FixedUpdate, GUIEvents gives Event.current in every OnGUI.
/// </summary>
public class RxHost : MonoBehaviourSingleton<RxHost>
{
    private readonly Subject<float> _seconds = new Subject<float>();
    private readonly Subject<float> _fixedSeconds = new Subject<float>();
    private readonly Subject<Event> _guiEvents = new Subject<Event>();

    public IObservable<float> Seconds { get { return _seconds; } }
    public IObservable<float> FixedSeconds { get { return _fixedSeconds; } }
    public IObservable<Event> GUIEvents { get { return _guiEvents; } }

    private void Update()
    {
        _seconds.OnNext(Time.time);
    }

    private void FixedUpdate()
    {
        _fixedSeconds.OnNext(Time.time);
    }

    private void OnGUI()
    {
        _guiEvents.OnNext(Event.current);
    }
}
