using UnityEngine;

/// <summary>
/// The cell inside a drop zone that an accepted letter lands on; it knows the letter it takes.
/// </summary>
public class DropzoneItmeCell : MonoBehaviour
{
    public string letter;
}
