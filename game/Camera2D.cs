using System;
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class Camera2D : MonoBehaviour
{
    public bool enable = true; // true = camera2d is enabled, false = camera2d is disabled
    public bool halfPixelShift = true; // if true, HalfPixelShift
    private const string HalfPixelShiftKey = "halfPixelShift";

    /// <summary>
    /// Gives 0.5 for an even pixel count and 0 for an odd one. 800 gives 0.5 - 0 = 0.5, and 801
    /// gives 0.5 - 1/2 = 0.
    /// </summary>
    private static float PixelShift(float pixels)
    {
        // 'magic' offset for odd/even pixel window widths (and corresponding sprites) to correct the center line.
        return 0.5f - (Mathf.RoundToInt(pixels) % 2 / 2f);
    }

    /// <summary>
    /// A saved PlayerPrefs value (1 = on) overrides the platform default. Without one, the shift is
    /// on only for the Windows editor, player and web player.
    /// </summary>
    private void Awake()
    {
        if (PlayerPrefs.HasKey(HalfPixelShiftKey))
        {
            halfPixelShift = PlayerPrefs.GetInt(HalfPixelShiftKey) == 1;
        }
        else
        {
            halfPixelShift = false;
            switch (Application.platform)
            {
                case RuntimePlatform.OSXEditor:
                    break;
                case RuntimePlatform.OSXPlayer:
                    break;
                case RuntimePlatform.WindowsPlayer:
                    halfPixelShift = true;
                    break;
                case RuntimePlatform.OSXWebPlayer:
                    break;
                case RuntimePlatform.OSXDashboardPlayer:
                    break;
                case RuntimePlatform.WindowsWebPlayer:
                    halfPixelShift = true;
                    break;
                case RuntimePlatform.WiiPlayer:
                    break;
                case RuntimePlatform.WindowsEditor:
                    halfPixelShift = true;
                    break;
                case RuntimePlatform.IPhonePlayer:
                    break;
                case RuntimePlatform.XBOX360:
                    break;
                case RuntimePlatform.PS3:
                    break;
                case RuntimePlatform.Android:
                    break;
                case RuntimePlatform.NaCl:
                    break;
                default:
                    // Any platform without a case above throws here, so a new build target needs
                    // its own case.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// This runs before each cull, so window resizes are picked up every frame. ExecuteInEditMode
    /// makes it run in the editor as well.
    /// </summary>
    private void OnPreCull()
    {
        if (!enable) return; // exit immediately if the camera is set to be passive.
        Camera cam = gameObject.camera; // reference the attached camera
        var height = cam.pixelHeight; // get the current pixel height
        var width = cam.pixelWidth; // get the current pixel width

        cam.orthographicSize = Mathf.Min(height, width)/2f; // while the physical camera may be able to display different window sizes/aspects without warping, we keep our orthographic size to the actual window with so 1:1 is possible. this makes resizing the window a little different than your project has been set up for.
        // The projection spans the full pixel width and height, so one world unit is one screen
        // pixel. For example, 1024x768 maps x -512..512 and y -384..384.
        Matrix4x4 m = Matrix4x4.Ortho(-width/2f, width/2f, -height/2f, height/2f, cam.nearClipPlane, cam.farClipPlane); // set the projection matrix to work with the new orthographidic size
        // Translates by -0.5 in x and +0.5 in y for even sizes, and by nothing for odd sizes.
        if (halfPixelShift) m *= Matrix4x4.TRS(new Vector3(-PixelShift(width), PixelShift(height)), Quaternion.identity, Vector3.one); // half shift pixels if at odd window size
        cam.projectionMatrix = m; // pass the updated matrix to the camera
    }
}
