// Stands in for the engine's UI (UnityEngine.UI: Graphic, Image, RawImage, Button, ScrollRect,
// GraphicRaycaster; UnityEngine: Canvas, placed in front of its camera, CanvasGroup, GUILayout; UnityEngine.EventSystems.EventSystem;
// UnityEngine.Events: UnityEvent, UnityAction). Nothing is drawn; values are held, events call their listeners.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Listeners added at run time; like the engine's, they are not copied with the object. Calls
    /// wired in the editor (AddPersistentListener, for the host) are copied, pointed at the copy.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        [Serializable]
        class PersistentCall
        {
            public Object target;
            public string methodName;
        }

        [NonSerialized] List<UnityAction> listeners;
        List<PersistentCall> persistentCalls = new List<PersistentCall>();

        public void AddPersistentListener(Object target, string methodName)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        List<UnityAction> Listeners
        {
            get { return listeners ?? (listeners = new List<UnityAction>()); }
        }

        public void AddListener(UnityAction call)
        {
            Listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        public void Invoke()
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (call.target != null)
                    call.target.GetType().GetMethod(call.methodName).Invoke(call.target, null);
            }
            foreach (UnityAction call in Listeners.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] List<UnityAction<T0>> listeners;

        List<UnityAction<T0>> Listeners
        {
            get { return listeners ?? (listeners = new List<UnityAction<T0>>()); }
        }

        public void AddListener(UnityAction<T0> call)
        {
            Listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Listeners.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Always there; whether the pointer is over UI is what the host set in Engine.PointerOverUI.
    /// </summary>
    public class EventSystem
    {
        static readonly EventSystem instance = new EventSystem();

        public static EventSystem current
        {
            get { return instance; }
        }

        public bool IsPointerOverGameObject()
        {
            return Engine.PointerOverUI;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public virtual Color color { get; set; } = Color.white;

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        /// <summary>Sprites carry no pixel size here, so the size is left as it is.</summary>
        public void SetNativeSize()
        {
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
    }

    public class GraphicRaycaster : Behaviour
    {
    }
}

namespace UnityEngine
{
    /// <summary>
    /// A canvas that has a camera is placed as the engine places it before drawing: planeDistance in
    /// front of the camera, facing it, a unit of the canvas a pixel of the screen, its centre the
    /// screen's centre.
    /// </summary>
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public float planeDistance = 100f;

        internal static void PlaceAll()
        {
            foreach (Component c in Engine.components.ToArray())
            {
                Canvas canvas = c as Canvas;
                if (canvas == null || canvas.destroyed || !canvas.isActiveAndEnabled || canvas.worldCamera == null) continue;
                Transform view = canvas.worldCamera.transform;
                canvas.transform.position = view.position + view.rotation * Vector3.forward * canvas.planeDistance;
                canvas.transform.rotation = view.rotation;
                canvas.transform.localScale = Vector3.one * (2f * canvas.worldCamera.orthographicSize / Screen.height);
            }
        }
    }

    public class CanvasGroup : Component
    {
    }

    public static class GUILayout
    {
        public static void Space(float pixels)
        {
        }
    }
}
