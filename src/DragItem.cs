using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A draggable letter tile: its letter labels, and the lock onto the drop zone's cell once a drop
/// is accepted.
/// </summary>
public class DragItem : MonoBehaviour
{
    public List<LetterScript> letterScripts = new List<LetterScript>();

    public void OnDropAccepted()
    {
        GetComponent<Draggable>().enabled = false;

        Dropzone zone = GetComponent<Dropable>().dropzone;
        DropzoneItmeCell cell = zone.GetComponentInChildren<DropzoneItmeCell>();
        transform.position = cell.transform.position;
    }
}
