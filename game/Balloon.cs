/*
 * Shows a balloon sprite that pops when any collider enters its trigger. It hides itself, bursts
 * particles, plays a sound and spawns a score gib, then fades back in after a delay. SetColor
 * picks the atlas cell and the particle colour. Start is where the chosen cell is applied, so
 * SetColor changes the sprite only if it is called before Start. The timed effects are Rx
 * subscriptions kept in _subscriptions, so disabling the component cancels any that are still
 * pending.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System;

public class Balloon : MonoBehaviour
{
    private CompositeDisposable _subscriptions;
    /// <summary>
    /// Atlas key used by Start until SetColor replaces it.
    /// </summary>
    private string _uv = "o/balloon-4";
    private Mesh _mesh;
    public Transform scoregib;
    public int letterScore;
    public ParticleEmitter emmitter;
    public ParticleAnimator particleAnimator;
    public AudioSource popSound;
    /// <summary>
    /// Colour index, remembered so the spawned gib gets the same colour as the balloon.
    /// </summary>
    private int _gibColor;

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
        // Unity's MeshFilter.mesh gives this object its own mesh instance, so tinting one balloon
        // leaves the others unchanged.
        _mesh = transform.GetComponent<MeshFilter>().mesh;
        SetLook(_uv);
    }

    /// <summary>
    /// Any non-null collider pops the balloon, and each new trigger entry pops it again.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other != null)
        {
            PopMe();
        }
    }
    #endregion Event Functions

    // Private ----------

    public void SetColor(int i)
    {
        // For example, i = 2 selects atlas key "o/balloon-2" and Rules.GibColors[2].
        _uv = "o/balloon-" + i;
        _gibColor = i;
        var color = Rules.GibColors[i];
        // Five particle colour keys of the same hue, with alpha falling from 0.5 to 0.
        particleAnimator.colorAnimation = new[] {0.5f, 0.45f, 0.4f, 0.2f, 0.0f}.Select(a => Util2D.Alpha(color, a)).ToArray();
    }

    private void PopMe()
    {
        // White with zero alpha, which makes the balloon invisible when used as a tint.
        var clear = new Color(1, 1, 1, 0);

        {
            // On the next Seconds tick, hide the balloon and fire the particles and sound once,
            // then drop the holder from the composite on completion.
            var s = new SerialDisposable();
            _subscriptions.Add(s);

            s.Disposable =
                MonoBehaviourSingleton<RxHost>.Instance.Seconds
                    .Take(1)
                    .Subscribe(
                        t =>
                        {
                            Util2D.SetTint(_mesh, clear);
                            emmitter.Emit();
                            popSound.Play();
                        },
                        () => _subscriptions.Remove(s));
        }
        
        {
            var s = new SerialDisposable();
            _subscriptions.Add(s);

            // After a one-second delay, t runs over one more second and lerps the tint from clear
            // to white, fading the balloon back in.
            s.Disposable =
                UnityRx.UnityDelay(MonoBehaviourSingleton<RxHost>.Instance.Seconds, TimeSpan.FromSeconds(1))
                    .Animate(TimeSpan.FromSeconds(1))
                    .Do(t => Util2D.SetTint(_mesh, Color.Lerp(clear, Color.white, t)))
                    .Finally(() => _subscriptions.Remove(s))
                    .Subscribe(_ => {});
        }

        // The gib spawns on a radius-10 sphere around the balloon, moved down 10 and 100 toward
        // negative z; a balloon at the origin gives x in ±10, y in -20..0 and z in -110..-90.
        Vector3 pos = 10 * UnityEngine.Random.onUnitSphere;
        pos += transform.position;
        pos += new Vector3(0, -10, -100);
        Transform gib = Instantiate(scoregib, pos, Quaternion.identity) as Transform;
        // The "as" cast gives null if the prefab is not a Transform, and then no score is set.
        if (gib != null) gib.GetComponent<ScoreGib>().SetVars(letterScore, _gibColor);
    }

    private void SetLook(string look)
    {
        Util2D.SetUV(_mesh, Atlas2.Rects[look], Atlas2.Side);
    }
}
