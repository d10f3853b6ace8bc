using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dims and disables the locked buttons and lets the unlocked ones open the lesson scene.
/// </summary>
public class Shackles : MonoBehaviour
{
    
    public int unlockName = 5;
    // Use this for initialization
    void Awake()
    {
        Button[] childButton = GetComponentsInChildren<Button>();

        // Buttons from index unlockName onward are dimmed to 20% alpha and disabled; the order
        // comes from GetComponentsInChildren, so hierarchy order decides which lessons are locked.
        for (int i = unlockName; i < childButton.Length; i++)
        {
            childButton[i].gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 0.2f);
            childButton[i].enabled = false;
        }
        
        // If unlockName exceeds the number of child buttons, this loop indexes past the array and
        // throws.
        for (int j = 0; j < unlockName; j++)
        {
            childButton[j].onClick.AddListener(ApplicationScene);
        }
    }
    void Start () {       
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void ApplicationScene()
    {
        Debug.Log("你点击了");
        //新的场景
        MWTool.loadScene("WP5.1.1");
    }
}
