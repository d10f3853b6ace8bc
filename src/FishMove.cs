using UnityEngine;

/// <summary>
/// Swims its fish left and right around where it started, turning to face the way it swims.
/// </summary>
public class FishMove : MonoBehaviour
{
    private const float Speed = 60f;
    private const float Range = 80f;

    private float _startX;
    private float _direction = 1f;

    void Start()
    {
        _startX = transform.localPosition.x;
    }

    void Update()
    {
        Vector3 pos = transform.localPosition;
        pos.x += _direction * Speed * Time.deltaTime;
        if (Mathf.Abs(pos.x - _startX) >= Range)
        {
            pos.x = _startX + _direction * Range;
            _direction = -_direction;
            Vector3 scale = transform.localScale;
            scale.x = -scale.x;
            transform.localScale = scale;
        }
        transform.localPosition = pos;
    }
}
