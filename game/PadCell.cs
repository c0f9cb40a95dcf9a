/*
 * Keeps one dart object for a pad cell. LoadDart spawns dartPrefab near this cell, rotated so its
 * down axis lies along the line from the shelf point to the spawn point, and styles it by kind.
 * ReleaseDart kills that dart and clears the reference.
 */
using UnityEngine;
using System.Reactive.Disposables;

public class PadCell : MonoBehaviour
{
    CompositeDisposable _subscriptions;
    public GameObject dartPrefab;
    Dart _loadedDart;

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
    private void Update()
    {
    }

    private void LateUpdate()
    {
    }

    private void FixedUpdate()
    {
    }

    public void LoadDart(Letters.DartKind dart, GameObject shelf)
    {
        Vector3 start = transform.position + new Vector3(33f, -32f);
        Vector3 end = shelf.transform.position + new Vector3(33f, -42f);
        // vec runs from the shelf point to the pad point. FromToRotation turns Vector3.down onto
        // it.
        Vector3 vec = start - end;
        Quaternion rot = Quaternion.FromToRotation(Vector3.down, vec);
        var obj = Instantiate(dartPrefab, start, rot) as GameObject;
        // If the instance is not a GameObject, the method returns early and the previous reference
        // is kept.
        if (obj == null)
            return;
        _loadedDart = obj.GetComponent<Dart>();
        _loadedDart.SetLook(dart);
    }

    public void ReleaseDart()
    {
        if (_loadedDart != null)
            _loadedDart.KillMe();
        _loadedDart = null;
    }
}
