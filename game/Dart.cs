/*
 * A dart projectile that FireDart launches once. A good shot flies straight at speed along its up
 * axis. A bad one uses gravity, flies at slowSpeed and gets a physics-step force that depends on
 * how far its velocity points away from its up axis. Both paths fade the tint briefly and destroy
 * the dart through a timer whose Finally calls KillMe. In Rx, Finally also runs when a
 * subscription is disposed, so disposing _subscriptions in OnDisable triggers KillMe as well.
 * SetLook swaps in the gold or green sprite.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using UnityEngine;

[RequireComponent(typeof (MeshFilter))]
[RequireComponent(typeof (Rigidbody))]
public class Dart : MonoBehaviour
{
    private CompositeDisposable _subscriptions;
    public float speed = 1000f;
    public float slowSpeed = 300f;
    public float minalpha = 1f;
    public float minalphaSlow = 1f;
    public float longevity = 1f;
    public float longevitySlow = 3f;
    public float CenterOfGravityY;
    public float ContactPointY;
    /// <summary>
    /// Set at the end of FireDart, so any later call returns at once.
    /// </summary>
    private bool _animated;

    #region Event Functions
    private void Awake()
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

    // Use this for initialization.
    private void Start()
    {
    }
    #endregion Event Functions

    public void KillMe()
    {
        Destroy(gameObject);
    }

    public void SetLook(Letters.DartKind dk)
    {
        string s = null;
        switch (dk)
        {
            case Letters.DartKind.Gold:
                s = "o/dart-gold";
                break;
            case Letters.DartKind.Green:
                s = "o/dart-green";
                break;
            // Nil keeps the current sprite; s stays null and the method returns early.
            case Letters.DartKind.Nil:
                break;
            default:
                throw new ArgumentOutOfRangeException("dk");
        }
        if (s == null) return;
        Mesh mesh = transform.GetComponent<MeshFilter>().mesh;
        Util2D.SetUV(mesh, Atlas2.Rects[s], Atlas2.Side);
    }

    public void FireDart(bool ok)
    {
        if (_animated) return;
        Mesh mesh = transform.GetComponent<MeshFilter>().mesh;
        var s = new SerialDisposable();
        _subscriptions.Add(s);

        if (ok)
        {
            // Alpha is max(t, minalpha): with minalpha 0.5, t = 0.8 gives 0.8 and t = 0.3 gives
            // 0.5. The default of 1 keeps the dart fully opaque.
            _subscriptions.Add(
                MonoBehaviourSingleton<RxHost>.Instance.Seconds
                .AnimateBack(TimeSpan.FromSeconds(0.3))
                .Subscribe(t => Util2D.SetTint(mesh, new Color(1, 1, 1, t > minalpha ? t : minalpha))));

            transform.rigidbody.velocity = speed * transform.up;

            // The animated values are ignored; the stream serves only as a timer whose end
            // destroys the dart.
            s.Disposable =
                MonoBehaviourSingleton<RxHost>.Instance.Seconds
                .Animate(TimeSpan.FromSeconds(longevity))
                .Finally(KillMe)
                .Subscribe(t => {});
        }
        else
        {
            _subscriptions.Add(
                MonoBehaviourSingleton<RxHost>.Instance.Seconds
                .AnimateBack(TimeSpan.FromSeconds(0.3))
                .Subscribe(t => Util2D.SetTint(mesh, new Color(1, 1, 1, t > minalphaSlow ? t : minalphaSlow))));

            var s1 = new SerialDisposable();
            _subscriptions.Add(s1);

            transform.rigidbody.useGravity = true;
            float z = transform.eulerAngles.z;
            // Maps z into (-180, 180], so 350 becomes -10.
            if (z > 180) z -= 360;
            // Within 2 degrees of vertical, the dart is tilted 2 degrees further on the same side
            // (z = 0 goes to +2).
            if (Mathf.Abs(z) < 2)
            { // nearly vertically oriented, setup for spin
                transform.Rotate(0, 0, z < 0 ? -2 : 2);
            }
            transform.rigidbody.velocity = slowSpeed*transform.up;

            s.Disposable =
                MonoBehaviourSingleton<RxHost>.Instance.Seconds
                .Animate(TimeSpan.FromSeconds(longevitySlow)).Finally(KillMe)
                .Subscribe(t => {});

            // Moving the centre of mass along local y puts it away from the contact point, so the
            // force below also turns the dart.
            rigidbody.centerOfMass = new Vector3(0, CenterOfGravityY, 0);
            s1.Disposable =
                MonoBehaviourSingleton<RxHost>.Instance.FixedSeconds
                .Subscribe(t =>
                {
                    float angleOfVelocityFromUp = Vector3.Angle(rigidbody.velocity, transform.up);
                    // The coefficient is 0 when velocity runs along or against up, and -90/720 =
                    // -0.125 at 90 degrees; 45 degrees gives -0.0625, so this is a drag against
                    // sideways travel.
                    float force = (Mathf.Abs(angleOfVelocityFromUp - 90) - 90)/(360 + 360);
                    rigidbody.AddForceAtPosition(rigidbody.velocity * force, transform.TransformPoint(0, ContactPointY, 0));
                });
        }

        _animated = true;
    }
}
