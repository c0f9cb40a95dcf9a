using System.Reactive.Disposables;
using UnityEngine;

public class LetterScript : MonoBehaviour
{
    private CompositeDisposable _subscriptions;

    // these GOs used in some iface flows
    private GameObject _pad; // GO of dart pads
    private GameObject _shelf; // GO of bag-of-dart

    #region public vars
    public AudioSource rustle;
    public string Letter { get; set; }
    #endregion

    private bool _atPad; // this refers to state of click. in the sense of on bag of darts; or bag o darts on the pad

    public float interval = 1;
    public Vector3 shelfDelta = new Vector3(1, -9);

    private void Start()
    {
        // Letters start at the pad, so _pad must be set before the first Update.
        _atPad = true;
    }

    public bool AtPad()
    {
        return _atPad;
    }

    #region Event Functions
    public void Rustle()
    {
        if (rustle != null) rustle.Play();
    }

    public void Click()
    {
        // Sends ShelfMe when at the pad and PadMe otherwise, passing this object so a parent can
        // move it.
        base.SendMessageUpwards(_atPad ? "ShelfMe" : "PadMe", gameObject); // track 'loose darts'
    }

    private void MouseEnter()
    {
        animation.CrossFade("LetterMouseOver");
    }

    private void MouseExit()
    {
        animation.CrossFade("LetterMouseExit");
    }

    #endregion Event Functions

    #region Init Functions

    // the visual loc on the pad
    public void SetPad(GameObject somepad)
    {
        _pad = somepad;
    }

    // the 'supply' loc
    public void SetShelf(GameObject someshelf, Letters.DartKind dk)
    {
        _shelf = someshelf;
        // SetPad must be called before this, since it reads _pad's PadCell.
        _pad.GetComponent<PadCell>().LoadDart(dk, someshelf); // <-- the set-shelf
    }
    #endregion

    private void Update()
    {
        // Each frame covers a SmoothStep(1/interval) share of the remaining distance. Interval 1
        // jumps straight there, 2 moves halfway, and 4 moves about 0.156.
        var newPos = Vector3.Lerp(
            transform.position,
            _atPad ? _pad.transform.position : _shelf.transform.position + shelfDelta,
            Mathf.SmoothStep(0, 1, 1 / interval));
        // Only x and y are taken, so the letter keeps its z.
        transform.position = Util2D.SetXY(transform.position, newPos);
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
    #endregion Event Functions

    #region Methods
    public void SetAtPad(bool b)
    {
        _atPad = b;
    }

    // this namespoofery is to selectively call only those letters that are at the pad (they will have a PadCell)
    // -- the bag letters won't find the pad
    public void DartSpriteDestroy()
    {
        var padCell = _pad.GetComponent<PadCell>();
        if (padCell != null)
            padCell.ReleaseDart();
    }
    #endregion Methods
}
