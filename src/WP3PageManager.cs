/*
 * Button handlers that log the choice and hand scene WP3.1 or WP3.2 to MWTool.loadSceneAsync, or
 * go back to WP2.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class WP3PageManager : MonoBehaviour {


    public void OnClickTingErGe()
    {
        Debug.Log("OnUIButtonClick:听儿歌");
        MWTool.loadSceneAsync("WP3.1");
    }
    public void OnClickKanDongHua()
    {
        Debug.Log("OnUIButtonClick:看动画");
        MWTool.loadSceneAsync("WP3.2");
    }
    void Start()
    {
    }
    public void OnClickBack()
    {
        MWTool.loadSceneAsync("WP2");
    }
}
