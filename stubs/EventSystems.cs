// Stand-in for the Unity engine: EventSystem (selection, pointer over UI) and the pointer handler interfaces.
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems;

public class EventSystem : Behaviour
{
    public static EventSystem current { get; private set; }
    public GameObject currentSelectedGameObject { get; private set; }

    internal override void Hook(string message) { if (message == "OnEnable") current = this; }

    public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

    // The first touch lies in the rect, centred at its world position, of an enabled Image on an active UI object.
    public bool IsPointerOverGameObject()
    {
        if (Input.touchCount == 0) return false;
        var p = Input.GetTouch(0).position;
        return Component.all.OfType<Image>().Any(i => i.enabled && i.gameObject.activeInHierarchy && i.transform is RectTransform r
            && new Rect((Vector2)r.position - r.sizeDelta / 2, r.sizeDelta).Contains(p));
    }
}

public class PointerEventData
{
    public Vector2 position;
    public PointerEventData() { }
    public PointerEventData(EventSystem eventSystem) { }
}

public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
public interface IDragHandler { void OnDrag(PointerEventData eventData); }
public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
