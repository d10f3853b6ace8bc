using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Lets the object follow the pointer while enabled; when the drag ends without a drop zone
/// accepting it, the object goes back to where the drag started.
/// </summary>
public class Draggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private Vector3 _startPosition;

    public void OnBeginDrag(PointerEventData eventData)
    {
        _startPosition = transform.position;
        Dropable dropable = GetComponent<Dropable>();
        if (dropable != null)
        {
            dropable.dropzone = null;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Unity delivers the drop to the zone before the end of the drag, so an accepted object
        // already knows its zone here.
        Dropable dropable = GetComponent<Dropable>();
        if (dropable == null || dropable.dropzone == null)
        {
            transform.position = _startPosition;
        }
    }
}
