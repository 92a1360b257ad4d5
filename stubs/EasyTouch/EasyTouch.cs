// Stand-in for EasyTouch: EasyTouch (touches to On_TouchStart / On_TouchDown) and Gesture.
using UnityEngine;

/// <summary>
/// A scene object: each frame it turns the touches into events; On_TouchStart on the frame a touch begins,
/// On_TouchDown on every later frame it is held.
/// </summary>
public class EasyTouch : MonoBehaviour
{
    public delegate void TouchStartHandler(Gesture gesture);
    public delegate void TouchDownHandler(Gesture gesture);

    public static event TouchStartHandler On_TouchStart;
    public static event TouchDownHandler On_TouchDown;

    private void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began)
            {
                if (On_TouchStart != null)
                {
                    On_TouchStart(MakeGesture(touch));
                }
            }
            else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
            {
                if (On_TouchDown != null)
                {
                    On_TouchDown(MakeGesture(touch));
                }
            }
        }
    }

    private static Gesture MakeGesture(Touch touch)
    {
        Gesture gesture = new Gesture();
        gesture.position = touch.position;
        Camera camera = Camera.main;
        if (camera != null)
        {
            Vector2 point = camera.ScreenToWorldPoint(touch.position);
            RaycastHit2D[] hits = Physics2D.RaycastAll(point, Vector2.zero);
            if (hits.Length > 0)
            {
                gesture.pickedObject = hits[0].collider.gameObject;
            }
        }
        return gesture;
    }
}

/// <summary>
/// One touch as the events report it.
/// </summary>
public class Gesture
{
    /// <summary>
    /// Screen position of the touch.
    /// </summary>
    public Vector2 position;

    /// <summary>
    /// The GameObject of the front-most 2D collider under the touch, or null.
    /// </summary>
    public GameObject pickedObject;
}
