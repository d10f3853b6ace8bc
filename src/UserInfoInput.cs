using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

/// <summary>
/// Collects a nickname and a sex choice, rejects an empty or disallowed nickname with a
/// notification, and otherwise writes both into DataManager's data and calls updateUserData before
/// deactivating this object, which stays reachable through a static instance that only the first
/// Awake sets.
/// </summary>
public class UserInfoInput : MonoBehaviour  {

    public GameObject window;

    public InputField nickNameInput;

	private string sex = "Male";

    private bool isMale = true;

    public static UserInfoInput instance = null;

    // Use this for initialization
    void Awake () {
        if(instance == null)
        {
            instance = this;
        }
	}

    public void show()
    {
        window.SetActive(true);
    }

    public void onSureClick()
    {
        string nickname = nickNameInput.text;
        if(string.IsNullOrEmpty(nickname))
        {
            NotifyWindow.instance.showMessage("请输入昵称", 1, null, null);
            return;
        }

        // Accepts one or more characters from the CJK range 一 to 龥, underscore, ASCII letters or
        // digits, so "Tom_1" passes and "Tom 1" fails on the space.
        Regex rx = new Regex("^[一-龥_a-zA-Z0-9]+$");
        if (rx.IsMatch(nickname))
        {
            setNickName(nickname);
            DataManager.instance.data.sex = sex;
            DataManager.instance.updateUserData();
            this.gameObject.SetActive(false);
        }
        else
            NotifyWindow.instance.showMessage("只允许输入中文、字母或数字", 1, null, null);
    }

    private void setNickName(string nick)
    {
        DataManager.instance.data.userName = nick;
    }

    public void onMaleChange(bool active)
    {
        // Each call flips isMale, starting from true, and sets sex to match.
        isMale = !isMale;
        if (isMale)
        {
            sex = "Male";
        }
        else
        {
            sex = "Female";
        }
        Debug.Log("Sex: " + sex);
    }

}
