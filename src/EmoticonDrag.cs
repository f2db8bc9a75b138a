using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drag source of an emoticon button: it follows the pointer without blocking raycasts, so the
/// EmoticonDrop of the seat under it gets the drop, then it goes back to its place.
/// </summary>
public class EmoticonDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    Vector3 startPosition;

    public void OnBeginDrag(PointerEventData eventData)
    {
        startPosition = transform.position;
        GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        transform.position = startPosition;
        GetComponent<CanvasGroup>().blocksRaycasts = true;
    }
}
