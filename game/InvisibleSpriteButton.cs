/*
 * A sprite button. Mouse enter, exit and down switch its atlas sprite to prefix-over, prefix-up
 * and prefix-down. A click also posts the button name to GameManager, but only while the
 * MeshRenderer is enabled. Awake builds the three keys and takes the mesh, both of which the mouse
 * handlers use.
 */
using System.Reactive.Disposables;
using UnityEngine;

[RequireComponent(typeof (Collider))]
public class InvisibleSpriteButton : MonoBehaviour
{
    private CompositeDisposable _subscriptions;
    public string button = "Play";
    public string prefix = "main/play-label";

    private string up;
    private string over;
    private string down;

    private Mesh _mesh;

    private void SetLook(string look)
    {
        // A missing key is traced and drawn as the "$empty" sprite, so a missing state image does
        // not stop the button.
        Util2D.SetUV(_mesh, Atlas2.Rects.GetOrElse(look, () => {Util.Trace(look, "no sprite"); return Atlas2.Rects["$empty"];}), Atlas2.Side);
    }

    private void OnMouseDown()
    {
        // While the renderer is disabled, a click neither changes the sprite nor posts the button.
        if (transform.GetComponent<MeshRenderer>().enabled)
        {
            SetLook(down);
            GameManager.PostButton(button);
        }
    }

    private void OnMouseEnter()
    {
        SetLook(over);
    }

    private void OnMouseExit()
    {
        SetLook(up);
    }

    private void Awake()
    {
        _mesh = gameObject.GetComponent<MeshFilter>().mesh;
        // With the default prefix this gives "main/play-label-up".
        this.up = prefix + "-up";
        this.over = prefix + "-over";
        this.down = prefix + "-down";
    }

    #region Event Functions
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
