/*
 * Draws a cross icon at the object's position in the editor's Scene view. The Reg enum names nine
 * positions of a three-by-three grid.
 */
using UnityEngine;
using System.Reactive.Disposables;

public class CenterGizmo : MonoBehaviour
{
    private CompositeDisposable _subscriptions;

    #region Enumerations public
    public enum Reg
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight,
    }
    #endregion Enumerations public

    #region Event Functions
    private void OnDrawGizmos()
    {
        // Unity looks up "cross.png" in the project's Gizmos folder.
        Gizmos.DrawIcon(transform.position, "cross.png");
    }
    #endregion Event Functions
}
