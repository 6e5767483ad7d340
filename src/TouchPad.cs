/*
 * UI touch surface that turns a swipe or tap into a left or right direction. The result is
 * published through a static property, and reading that property consumes it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class TouchPad : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        deltaPos = eventData.delta;
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {

    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        // A drag decides by the sign of the last drag delta's x; a purely vertical drag leaves the
        // direction unchanged.
        if (deltaPos.magnitude > 0)
        {
            if (deltaPos.x > 0)
                direction = TouchDirection.Right;
            else if (deltaPos.x < 0)
                direction = TouchDirection.Left;
            deltaPos = Vector2.zero;
            return;
        }

        // A tap with no drag picks a side of the screen: a viewport x above 0.5 means right.
        if (Camera.main.ScreenToViewportPoint(eventData.position).x > 0.5f)
            direction = TouchDirection.Right;
        else
            direction = TouchDirection.Left;
        deltaPos = Vector2.zero;
    }

    private Vector2 deltaPos = Vector2.zero;
    private static TouchDirection direction;
    public static TouchDirection Direction
    {
        get
        {
            // Reading resets the direction to None, so each gesture is reported once, to the first
            // caller that reads it.
            var result = direction;
            direction = TouchDirection.None;
            return result;
        }
    }
}
