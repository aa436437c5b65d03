/*
 * Lazily finds and caches the camera component under the player, and offers static helpers for
 * field of view and the world-space edges of the view. SetCameraFOV clears the cache first, so the
 * lookup runs again and finds a replaced camera. Update hands the camera to the sky canvas
 * whenever it has none.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    private static CameraController instance;
    public static CameraController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.Find("World/Player/Main Camera").GetComponent<CameraController>();
            }
            return instance;
        }
    }
    public static void FlushInstanceReference()
    {
        instance = null;
    }

    public Camera cam => GetComponent<Camera>();

    private static float StandardHorizontalFOV => Camera.VerticalToHorizontalFieldOfView(78f, 16f / 9f);
    /// <summary>
    /// On a 16:9 screen this returns 78; on a wider screen the vertical angle shrinks so the
    /// horizontal angle stays the same.
    /// </summary>
    public static float NeededCameraFOV()
    {
        float aspect = (float)Screen.width / Screen.height;
        return Camera.HorizontalToVerticalFieldOfView(StandardHorizontalFOV, aspect);
    }
    public static void SetCameraFOV()
    {
        CameraController.FlushInstanceReference();
        Instance.cam.fieldOfView = NeededCameraFOV();
    }

    private void Update()
    {
        if (UIManager.Instance.sky.worldCamera == null)
        {
            UIManager.Instance.sky.worldCamera = cam;
        }
    }
    /// <summary>
    /// Points are taken 10 units in front of the camera, so with a perspective camera the edges are
    /// those of the view at that depth.
    /// </summary>
    public static Vector3 ViewCenter => Instance.cam.ViewportToWorldPoint(new Vector3(.5f, .5f, 10));
    public static float ViewRightEdge => Instance.cam.ScreenToWorldPoint(new Vector3(Screen.width, 0, 10)).x;
    public static float ViewLeftEdge => Instance.cam.ScreenToWorldPoint(new Vector3(0, 0, 10)).x;
    public static float ViewTopEdge => Instance.cam.ScreenToWorldPoint(new Vector3(0, Screen.height, 10)).y;
    public static float ViewBottomEdge => Instance.cam.ScreenToWorldPoint(new Vector3(0, 0, 10)).y;

}
