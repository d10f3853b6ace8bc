using UnityEngine;

/// <summary>
/// Holds the pearl reward of the spell-house lessons and shows or hides it.
/// </summary>
public class ButtonManager : MonoBehaviour
{
    public static ButtonManager instance = null;

    public GameObject pearl;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void showPearl(bool show)
    {
        pearl.SetActive(show);
    }
}
