using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drop target: accepts a dropped Dropable whose targetName equals its own exactly.
/// </summary>
public class Dropzone : MonoBehaviour, IDropHandler
{
    public string targetName;

    public void OnDrop(PointerEventData eventData)
    {
        GameObject go = eventData.pointerDrag;
        if (go == null)
        {
            return;
        }

        // An object whose Draggable is switched off is not being dragged, as Unity's input module sees it.
        Draggable draggable = go.GetComponent<Draggable>();
        if (draggable != null && !draggable.enabled)
        {
            return;
        }

        Dropable dropable = go.GetComponent<Dropable>();
        if (dropable != null && dropable.targetName == targetName)
        {
            dropable.Accept(this);
        }
    }
}
