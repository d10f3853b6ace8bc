using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A blinking hint: while enabled, the Image's alpha goes down and up again; disabling restores it.
/// </summary>
public class AlphaTween : MonoBehaviour
{
    // Seconds for one fade out and back in.
    const float Period = 1f;

    private Image _image;
    private float _alpha;
    private float _startTime;

    void OnEnable()
    {
        _image = null;
        _startTime = Time.time;
    }

    void Update()
    {
        if (_image == null)
        {
            // Taken at the first blink, so the Image may be added after this component.
            _image = GetComponent<Image>();
            if (_image == null)
            {
                return;
            }
            _alpha = _image.color.a;
        }
        float t = Mathf.PingPong((Time.time - _startTime) * 2f / Period, 1f);
        Color c = _image.color;
        c.a = _alpha * (1f - t);
        _image.color = c;
    }

    void OnDisable()
    {
        if (_image == null)
        {
            return;
        }
        Color c = _image.color;
        c.a = _alpha;
        _image.color = c;
        _image = null;
    }
}
