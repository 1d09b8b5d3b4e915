// Stand-in for the Unity engine's input and cameras (Input, Touch, Camera): the host sets the
// pointer each frame; a camera maps screen points to the world; OnMouseDown reaches the object
// under the pointer on the frame the button goes down.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position;
        public int fingerId;
        public TouchPhase phase;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public static class Input
    {
        internal static bool mouseDown, mouseWasDown;
        internal static Touch[] currentTouches = new Touch[0];

        public static Vector3 mousePosition;

        public static bool GetMouseButton(int button)
        {
            // Only button 0 is tracked, so buttons 1 and 2 always read false here, whereas Unity
            // reports them.
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown && !mouseWasDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !mouseDown && mouseWasDown;
        }

        public static int touchCount
        {
            get { return currentTouches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])currentTouches.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            return currentTouches[index];
        }
    }

    public partial class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;
        private float? mAspect;

        public float aspect
        {
            get { return mAspect ?? (float)Screen.width / Screen.height; }
            set { mAspect = value; }
        }

        public static Camera main
        {
            get
            {
                foreach (Camera cam in allCameras)
                    if (cam.CompareTag("MainCamera")) return cam;
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> cameras = new List<Camera>();
                foreach (GameObject go in Engine.objects)
                    foreach (Camera cam in go.GetComponents<Camera>())
                        if (cam.enabled && go.activeInHierarchy) cameras.Add(cam);
                return cameras.ToArray();
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 p = transform.position;
            // This ignores the camera's rotation and the orthographic flag and maps as an
            // unrotated orthographic camera, whereas Unity applies the camera's full projection.
            return new Vector3(p.x + (screen.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                p.y + (screen.y / Screen.height * 2 - 1) * orthographicSize, p.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 p = transform.position;
            return new Vector3(((world.x - p.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width,
                ((world.y - p.y) / orthographicSize + 1) / 2 * Screen.height, world.z - p.z);
        }
    }

    public static partial class Engine
    {
        private static bool nextMouseDown;
        private static Vector2[] nextTouches = new Vector2[0];

        /// <summary>Sets the mouse for the next frame: button 0 held or not, at a screen point.</summary>
        public static void SetMouse(bool down, Vector3 screenPosition)
        {
            nextMouseDown = down;
            Input.mousePosition = screenPosition;
        }

        /// <summary>Sets the fingers on the screen for the next frame (none: all lifted).</summary>
        public static void SetTouches(params Vector2[] positions)
        {
            nextTouches = positions;
        }

        private static void ResetInput()
        {
            nextMouseDown = Input.mouseDown = Input.mouseWasDown = false;
            nextTouches = new Vector2[0];
            Input.currentTouches = new Touch[0];
            Input.mousePosition = Vector3.zero;
        }

        private static void UpdateInput()
        {
            Input.mouseWasDown = Input.mouseDown;
            Input.mouseDown = nextMouseDown;
            Touch[] previous = Input.currentTouches;
            Touch[] touches = new Touch[nextTouches.Length];
            for (int i = 0; i < touches.Length; i++)
            {
                touches[i].fingerId = i;
                touches[i].position = nextTouches[i];
                // Touches are paired with last frame's by index, fingerId is the slot and a lifted
                // finger simply drops out, whereas Unity keeps an id per finger and reports Ended
                // on the frame it lifts.
                touches[i].phase = i >= previous.Length ? TouchPhase.Began
                    : previous[i].position == nextTouches[i] ? TouchPhase.Stationary : TouchPhase.Moved;
            }
            Input.currentTouches = touches;
        }

        private static void SendMouseEvents()
        {
            if (!Input.GetMouseButtonDown(0) || Camera.main == null) return;
            Collider2D hit = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            // Only OnMouseDown is sent, whereas Unity also sends OnMouseUp and the other mouse
            // messages.
            if (hit != null) hit.gameObject.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
        }
    }
}
