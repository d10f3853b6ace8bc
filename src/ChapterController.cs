using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chapter buttons of the picked video. Button i (numbered i + 1) plays chapter i through
/// the video list that is open.
/// </summary>
public class ChapterController : MonoBehaviour
{
    public static ChapterController instance = null;

    public GameObject chapterButtonPrefab;
    public Transform content;

    private List<GameObject> _buttons = new List<GameObject>();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void ShowChapter(int chapterCount)
    {
        while (_buttons.Count < chapterCount)
        {
            _buttons.Add(createButton(_buttons.Count));
        }
        for (int i = 0; i < _buttons.Count; i++)
        {
            _buttons[i].SetActive(i < chapterCount);
        }
    }

    GameObject createButton(int index)
    {
        GameObject go = Instantiate(chapterButtonPrefab);
        go.transform.parent = content;
        go.transform.localScale = Vector3.one;
        go.name = "Chapter" + (index + 1);
        go.GetComponentInChildren<Text>().text = (index + 1).ToString();
        go.GetComponent<Button>().onClick.AddListener(() => { onChapterClick(index); });
        return go;
    }

    void onChapterClick(int index)
    {
        // The cartoon scene has a VideoListController, the older list a VideoListScroll.
        if (VideoListController.instance != null)
        {
            VideoListController.instance.onChapterClick(index);
        }
        else
        {
            VideoListScroll.instance.OnChapterClick(index);
        }
    }
}
