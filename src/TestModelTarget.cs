/*
 * A letter button used by TestModelController. SetText stores the letter the controller compares
 * against and shows it in upper and lower case. PlayH swaps in the sp sprite to mark a correct
 * tap, and Start caches the components.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TestModelTarget : MonoBehaviour
{


 
    private const float ANIMATION_TIME = 1.0f;

    private bool _isPlayingAnim = false;
    private Transform _rtTransform;

    private string _correctLetter = null;

    public string letter = null;

    public string CorrectLetter
    {
        get
        {
            return this._correctLetter;
        }

        set
        {
            this._correctLetter = value;
        }
    }

    private Button _button;
    private Text _text;
    private Image _image;

    void Start()
    {
        _rtTransform = gameObject.GetComponent<RectTransform>();
        _button = gameObject.GetComponent<Button>();
        _text = transform.Find("Text").GetComponent<Text>();
        _image = gameObject.GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {

    }


    public void SetText(string str)
    {
        letter = str;
        // SetText may run before this object's Start, so the Text child is looked up here when not
        // yet cached.
        if (_text == null)
        {
            _text = transform.Find("Text").GetComponent<Text>();
        }
        // For example, "B" is shown as "B b".
        _text.text = str + " " + str.ToLower();
    }

	public Sprite sp;

    public void SetImage(string imageName)
    {
    }

	public void PlayH()
	{
		Image image;
		image = GetComponent<Image>();
		image.sprite =  sp;
	}

    /// <summary>
    /// Play click animation
    /// </summary>
	public void PlayAnim()
	{
		// Relies on _rtTransform, which Start assigns.
		this._rtTransform.DORotate(new Vector3(90,0,0), ANIMATION_TIME);
	}

}
