using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The app's message box. Type 0 shows the message only, 1 adds OK, 2 adds OK and Cancel.
/// A button hides the box first, then runs its action, so the action may open the box again.
/// </summary>
public class NotifyWindow : MonoBehaviour
{
    public static NotifyWindow instance = null;

    // The box itself; shown and hidden, while this component stays active.
    public GameObject panel;
    public Text messageText;
    public Button btnOk;
    public Button btnCancel;

    private Action _onOk;
    private Action _onCancel;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        btnOk.onClick.AddListener(onOkClick);
        btnCancel.onClick.AddListener(onCancelClick);
        panel.SetActive(false);
    }

    public void showMessage(string message, int type, Action onOk = null, Action onCancel = null)
    {
        _onOk = onOk;
        _onCancel = onCancel;
        messageText.text = message;
        btnOk.gameObject.SetActive(type >= 1);
        btnCancel.gameObject.SetActive(type == 2);
        panel.SetActive(true);
    }

    public void hideMessage()
    {
        panel.SetActive(false);
    }

    void onOkClick()
    {
        Action action = _onOk;
        _onOk = null;
        _onCancel = null;
        hideMessage();
        if (action != null)
        {
            action();
        }
    }

    void onCancelClick()
    {
        Action action = _onCancel;
        _onOk = null;
        _onCancel = null;
        hideMessage();
        if (action != null)
        {
            action();
        }
    }
}
