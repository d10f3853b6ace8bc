using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the letter-house maps: the letter buttons under buttonParent (named by their letter,
/// each with a "Lock" child) and the map content scenePostion, scrolled to the current letter.
/// </summary>
public class LetterUIBase : MonoBehaviour
{
    public Transform buttonParent;
    [HideInInspector]
    public RectTransform scenePostion;
    [HideInInspector]
    public string currentLetter;

    // 1-based level being learned, as given to init.
    protected int _learningLetter = 1;

    /// <summary>
    /// unlocked: highest unlocked house; learningLetter: 1-based level being learned;
    /// learningLetterFinished: whether that level is complete.
    /// </summary>
    public void init(int unlocked, int learningLetter, bool learningLetterFinished)
    {
        _learningLetter = learningLetter;
        setCurrentLetter();

        foreach (Transform button in buttonParent)
        {
            string name = button.name;
            if (name.Length != 1 || name[0] < 'A' || name[0] > 'Z')
            {
                continue;
            }
            int level = MWTool.indexOfLetter(name) + 1;
            Transform lockMark = button.Find("Lock");
            if (lockMark != null)
            {
                lockMark.gameObject.SetActive(level > unlocked);
            }
        }

        setScenePostion();
    }

    /// <summary>
    /// Sets currentLetter to the letter being learned. Overrides call this first.
    /// </summary>
    public virtual void setCurrentLetter()
    {
        int index = Mathf.Clamp(_learningLetter - 1, 0, 25);
        currentLetter = MWDefine.arrLetters[index];
    }

    /// <summary>
    /// Moves scenePostion so that the current letter's button sits at the centre of the view.
    /// </summary>
    public void setScenePostion()
    {
        if (scenePostion == null || buttonParent == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(currentLetter))
        {
            setCurrentLetter();
        }
        Transform button = buttonParent.Find(currentLetter);
        if (button == null)
        {
            return;
        }

        // The button's position in scenePostion's own space.
        Vector3 p = button.localPosition;
        for (Transform t = button.parent; t != null && t != scenePostion; t = t.parent)
        {
            Vector3 s = t.localScale;
            p = t.localPosition + new Vector3(s.x * p.x, s.y * p.y, s.z * p.z);
        }
        Vector3 scale = scenePostion.localScale;
        Vector2 offset = new Vector2(scale.x * p.x, scale.y * p.y);

        // Scrolls along the axes its ScrollRect scrolls (both when there is none).
        ScrollRect scrollRect = scenePostion.GetComponentInParent<ScrollRect>();
        Vector3 position = scenePostion.localPosition;
        if (scrollRect == null || scrollRect.horizontal)
        {
            position.x = -offset.x;
        }
        if (scrollRect == null || scrollRect.vertical)
        {
            position.y = -offset.y;
        }
        scenePostion.localPosition = position;
    }
}
