using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// A shell of the WP5.1.1 pairs game. Closed it hides its label and pearl; a tap on its Button
/// opens it and reports it to WP511PageManager.
/// </summary>
[RequireComponent(typeof(Button))]
public class ConchItem : MonoBehaviour
{
    public Image conchImage;
    public Sprite closeSprite;
    public Sprite openSprite;
    public Text letterText;
    public Image pearl;

    private PearType _type = PearType.None;
    // The partner shell that shows the letter's sound (/a/) rather than the letter itself.
    private bool _isSound = false;
    private bool _opened = false;
    private Vector3 _pearlLocalPosition;

    private bool _fading = false;
    private float _fadeTime = 0f;
    private float _fadeElapsed = 0f;

    void Awake()
    {
        _pearlLocalPosition = pearl.transform.localPosition;
        GetComponent<Button>().onClick.AddListener(onClick);
    }

    void Update()
    {
        if (!_fading)
        {
            return;
        }
        _fadeElapsed += Time.deltaTime;
        float alpha = _fadeTime > 0f ? 1f - Mathf.Clamp01(_fadeElapsed / _fadeTime) : 0f;
        setAlpha(alpha);
        if (alpha <= 0f)
        {
            _fading = false;
        }
    }

    public void initConch(string text, PearType type, bool isSound)
    {
        _type = type;
        _isSound = isSound;
        letterText.text = text;
        pearl.sprite = MWTool.getPearlColorImage("pearl" + type.ToString());
        resetImage();
    }

    private void onClick()
    {
        // A shell opens only while fewer than two are open, so a third tap cannot leave one open
        // that nobody closes.
        if (_opened || WP511PageManager.instance.openedCount >= 2)
        {
            return;
        }
        _opened = true;
        conchImage.sprite = openSprite;
        letterText.gameObject.SetActive(true);
        pearl.gameObject.SetActive(true);
        WP511PageManager.instance.onConchClick(gameObject, _type);
    }

    public void resetImage()
    {
        _opened = false;
        _fading = false;
        setAlpha(1f);
        conchImage.sprite = closeSprite;
        letterText.gameObject.SetActive(false);
        pearl.gameObject.SetActive(false);
        pearl.transform.localPosition = _pearlLocalPosition;
    }

    public void concealImage(float duration)
    {
        _fadeTime = duration;
        _fadeElapsed = 0f;
        _fading = true;
    }

    public void pearlMove(Vector3 position)
    {
        pearl.gameObject.SetActive(true);
        pearl.transform.DOMove(position, 1f);
    }

    private void setAlpha(float alpha)
    {
        Color c = conchImage.color;
        c.a = alpha;
        conchImage.color = c;
        c = letterText.color;
        c.a = alpha;
        letterText.color = c;
    }
}
