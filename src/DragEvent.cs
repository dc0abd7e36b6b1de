/*
 * Lets a UI object be dragged in screen space while enable is true.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragEvent : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler
{
    public bool enable = false;
    Vector3 offset = Vector3.zero;
    public void OnBeginDrag(PointerEventData eventData)
    {
        return;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (enable)
        {
            // Offset from the pointer to the object, with z kept. For example, an object at
            // (100,50) pressed at (90,40) gives (10,10), so dragging to (200,100) places it at
            // (210,110) and raises Move.
            offset = transform.position - new Vector3(eventData.position.x,eventData.position.y,transform.position.z);
        }
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (enable&&eventData!=null)
        {
            transform.position = new Vector3(eventData.position.x, eventData.position.y, transform.position.z);
            transform.position+=offset;
            EventCenter.Move();
        }
       
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (enable)
        {
        }
    }
}
