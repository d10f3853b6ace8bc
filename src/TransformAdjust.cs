using UnityEngine;

public class TransformAdjust : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Reset every frame, so any size set elsewhere is overwritten; a zero sizeDelta makes the
        // rect match its anchors.
        transform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
    }
}
