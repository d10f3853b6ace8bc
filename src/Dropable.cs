using UnityEngine;

/// <summary>
/// Marks a draggable object with the name of the drop zone it belongs to. Every accepted drop is
/// announced through the static OnDropAcceptedEvent with the dropped object.
/// </summary>
public class Dropable : MonoBehaviour
{
    public delegate void OnDropAcceptedDel(GameObject go);

    public static event OnDropAcceptedDel OnDropAcceptedEvent;

    public string targetName;

    /// <summary>
    /// The zone that accepted this object during the current drag; null until then.
    /// </summary>
    [System.NonSerialized]
    public Dropzone dropzone = null;

    public void Accept(Dropzone zone)
    {
        dropzone = zone;
        if (OnDropAcceptedEvent != null)
        {
            OnDropAcceptedEvent(gameObject);
        }
    }
}
