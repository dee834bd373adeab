/*
 * Hovering over a star sends its grade to ChangeStar on this object or any parent, which updates
 * the shown stars.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StarClickHandler : MonoBehaviour, IPointerEnterHandler
{
    public int Grade;

    public void OnPointerEnter(PointerEventData eventData)
    {
        SendMessageUpwards("ChangeStar",Grade);
    }
}
