using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Letter label of a drag item; it writes into the Text on its own object.
/// </summary>
public class LetterScript : MonoBehaviour
{
    public void SetText(string text)
    {
        GetComponent<Text>().text = text;
    }
}
