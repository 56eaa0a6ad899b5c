/*
 * A joystick UI component. A press is handled as a drag, and each drag sets InputVector from the
 * pointer position, measured from the object's position. Releasing the pointer resets InputVector
 * to zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class VirtualJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public Vector3 InputVector { get; private set; }

    public void OnPointerDown(PointerEventData e)
    {
        OnDrag(e);
    }

    /// <summary>
    /// The pointer's offset from the centre over half the size, length 1 at most.
    /// </summary>
    public void OnDrag(PointerEventData e)
    {
        Vector2 size = GetComponent<RectTransform>().sizeDelta;
        // Example: a size of 200×100 and a pointer 50 right of and 100 above the centre give (0.5,
        // 2), which is cut down to about (0.24, 0.97).
        Vector3 input = new Vector3((e.position.x - transform.position.x) / (size.x / 2), (e.position.y - transform.position.y) / (size.y / 2), 0);
        if (input.magnitude > 1f)
        {
            input.Normalize();
        }
        InputVector = input;
    }

    public void OnPointerUp(PointerEventData e)
    {
        InputVector = Vector3.zero;
    }
}
