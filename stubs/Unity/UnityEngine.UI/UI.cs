// Stand-in for Unity's UI package: Graphic and Image with a screen rectangle, Button, and the
// GraphicRaycaster that finds the active elements under a screen position.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        /// <summary>Stand-in only: the element's screen rectangle (1920x1080, origin bottom left),
        /// which Unity keeps in its RectTransform; null for an element that takes no pointer.</summary>
        public Rect? screenRect;
    }

    public class Image : Graphic { }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() { foreach (Action call in listeners) call(); }
        }
    }

    public class GraphicRaycaster : MonoBehaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
            => Hit(gameObject, eventData.position, resultAppendList);

        static void Hit(GameObject go, Vector2 position, List<RaycastResult> results)
        {
            if (!go.activeInHierarchy) return;
            Graphic graphic = go.GetComponent<Graphic>();
            if (graphic != null && graphic.screenRect?.Contains(position) == true)
                results.Add(new RaycastResult { gameObject = go });
            for (int i = 0; i < go.transform.childCount; i++)
                Hit(go.transform.GetChild(i).gameObject, position, results);
        }
    }
}
