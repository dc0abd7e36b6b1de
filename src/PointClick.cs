/*
 * Forwards each pointer click on this object to EventCenter.PassClick, where Parts test it against
 * their masks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PointClick : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        EventCenter.PassClick(eventData);
    }
}
