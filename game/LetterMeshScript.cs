/*
 * Draws one letter on the child "letterBig" by pointing its UVs at the "big/" atlas cell for that
 * letter. It sends mouse down, enter and exit up the hierarchy as Click, MouseEnter and MouseExit
 * messages for a parent script to handle.
 */
using System.Reactive.Disposables;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class LetterMeshScript : MonoBehaviour
{
    private const string Idle = "big/?";

    // expects to be private ('display' text vs 'logical' text)
    private string _letter; 

    private Mesh letterMesh;

    #region public vars
    public string Letter
    {
        get { return _letter; }
        set
        {
            _letter = value;
            // For example, "A" selects atlas key "big/A" on this object's own mesh copy.
            Util2D.SetUV(letterMesh, Atlas2.Rects["big/" + _letter], Atlas2.Side);
        }
    }

    #endregion

    #region Event Functions
    private void OnMouseDown()
    {
        // Reaches this object and its ancestors; DontRequireReceiver means no error if none has a
        // handler.
        gameObject.SendMessageUpwards("Click", SendMessageOptions.DontRequireReceiver);
    }

    private void OnMouseEnter()
    {
        gameObject.SendMessageUpwards("MouseEnter", SendMessageOptions.DontRequireReceiver);
    }

    private void OnMouseExit()
    {
        gameObject.SendMessageUpwards("MouseExit", SendMessageOptions.DontRequireReceiver);
    }


    // the 3D letter is 'letterBig'
    private void Awake()
    {
        var child = transform.FindChild("letterBig");

        Mesh letterMeshSource = child.gameObject.GetComponent<MeshFilter>().sharedMesh;

        // Sets the idle "?" cell on the shared mesh before reading .mesh, so the per-object copy
        // below starts with that look. Later Letter changes touch only the copy.
        Util2D.SetUV(letterMeshSource, Atlas2.Rects[Idle], Atlas2.Side);

        letterMesh = child.gameObject.GetComponent<MeshFilter>().mesh;

    }
    #endregion Event Functions

    public void SetLabel(string labl)
    {
        Letter = labl;
    }
}
