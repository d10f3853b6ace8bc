/*
 * Builds the maze scene for the selected letter. It picks one of nine maze prefabs by letter
 * group, places it under panel, initialises its MazeController and hides its "Letters" child. On
 * enable, the spirit girl slides to x = 0, then the "<word> lose way" clip plays and the letters
 * are revealed when it ends. After that the girl slides out to x = 90 and is deactivated. A static
 * instance exposes showTpr, which shows the tpr object while the letter's animation plays and
 * hides it from the completion callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using Spine;
using System;

public class WP422Manager : MonoBehaviour {

    /// <summary>
    /// Keeps the first instance only; a later one leaves this field pointing at the earlier
    /// manager.
    /// </summary>
    public static WP422Manager instance;

    public List<GameObject> mazePrefabs;

    public Transform panel;

    private string _letter;

    public Transform tfSpiritGirl;

    public GameObject tpr;

    public AnimationCtr animController;

    private GameObject _curren_Maze_Letters_Obj;

    void Awake() {
        if (instance == null) {
            instance = this;
        }
    }

    void Start() {
        init();
	}

    void OnEnable() {
        // OnEnable runs before Start, but the letters are revealed only after the 1.5 s tween and
        // the clip, by which time init has found them.
        showSpiritGirl();
    }

    void OnDisable() {
        AudioController.instance.SoundStop();           
    }

    private void showSpiritGirl() {
        tfSpiritGirl.DOMoveX(0, 1.5f).OnComplete(() => {
            StartCoroutine("playSound");
        });
    }


    /// <summary>
    /// Null check covers the case where init has not located the Letters child.
    /// </summary>
    private void _active_true_curren_Maze_Letters_Obj() {
        if(_curren_Maze_Letters_Obj != null && !_curren_Maze_Letters_Obj.activeSelf) {
            _curren_Maze_Letters_Obj.SetActive(true);
        }
    }


    private void hideSpiritGirl() {
        tfSpiritGirl.DOMoveX(90, 1.0f).OnComplete(enableMazeGame);
    }

    //根据字母获得maze
    private void init() {

        // Every uppercase letter A–Z matches exactly one group below, e.g. "G" selects
        // mazePrefabs[2], so the list needs at least nine entries.
        GameObject mazePrefab = null;

        if (mazePrefabs != null) {
            string letter = MainLoader.selectedLetter;
            if (letter == "A" || letter == "M" || letter == "X") {
                mazePrefab = mazePrefabs[0];
            }
            if (letter == "B" || letter == "D" || letter == "W") {
                mazePrefab = mazePrefabs[1];
            }
            if (letter == "C" || letter == "G" || letter == "T") {
                mazePrefab = mazePrefabs[2];
            }
            if (letter == "E" || letter == "L" || letter == "U") {
                mazePrefab = mazePrefabs[3];
            }
            if (letter == "H" || letter == "I" || letter == "O" || letter == "Y") {
                mazePrefab = mazePrefabs[4];
            }
            if (letter == "F" || letter == "J" || letter == "Q") {
                mazePrefab = mazePrefabs[5];
            }
            if (letter == "K" || letter == "P" || letter == "R") {
                mazePrefab = mazePrefabs[6];
            }
            if (letter == "N" || letter == "S" || letter == "Z") {
                mazePrefab = mazePrefabs[7];
            }
            if (letter == "V") {
                mazePrefab = mazePrefabs[8];
            }
        }

        //在面板上实例化出maze
        Debug.Log("随机的maze是===" + UnityEngine.Random.Range(0, mazePrefabs.Count));
        GameObject maze = GameObject.Instantiate(mazePrefab);
        // Assigning parent keeps the world position, so the local position and scale are reset to
        // place the maze at the panel's origin at unit size.
        maze.transform.parent = panel;
        maze.transform.localPosition = Vector3.zero;
        maze.transform.localScale = new Vector3(1, 1, 1);
        maze.name = "Maze";

        //初始化maze
        MazeController controller = maze.GetComponent<MazeController>();
        controller.initMaze(maze);        

        //找到maze上的字母对象
        findMazeLettersObj(maze);
    }

    //找到Maze中的Letters对象
    private void findMazeLettersObj(GameObject gameObj) {
        // "Letters" must be a direct child of the maze root; it stays hidden until the voice
        // prompt ends.
        _curren_Maze_Letters_Obj = gameObj.transform.Find("Letters").gameObject;
        Debug.Log("Letters name==========" + _curren_Maze_Letters_Obj.name);

        if (_curren_Maze_Letters_Obj.activeSelf) {
            _curren_Maze_Letters_Obj.SetActive(false);
        }
    }

    IEnumerator playSound() {

        _letter = MainLoader.selectedLetter;

        // Letter offset into _arrAudioName, e.g. "D" gives 3, which loads
        // "Audio/WordLoseWay/durian lose way".
        int index = Convert.ToInt32(_letter[0]) - Convert.ToInt32('A');        

        string audioName = string.Format("Audio/WordLoseWay/{0} lose way", _arrAudioName[index]);
        AudioClip clip = (AudioClip)Resources.Load(audioName);

        if(clip != null) {
            AudioController.instance.PlaySound(clip, 1.0f);
            float length = clip.length;
            DebugProcess.addLog("Audio " + audioName + length);
            // Waits the clip's length so the letters appear as the voice finishes.
            yield return new WaitForSeconds(length);
            _active_true_curren_Maze_Letters_Obj();
            
        } else {
            // With no clip, the letters stay hidden here, but the girl still leaves below.
            DebugProcess.addError("找不到声音文件: " + audioName);
        }

        hideSpiritGirl();
    }

    /// <summary>
    /// 26 names in alphabet order, indexed by the letter's offset from 'A'.
    /// </summary>
    private string[] _arrAudioName = { "apple", "broccoli", "carrot", "durian", "eggplant", "fig", "grape", "haw", "igloo", "jujube", "kiwi", "lemon", "mango", "nectarine", "orange", "pineapple", "quail"
            , "rambutan", "strawberry", "tomato", "ugly fruit", "van", "watermelon", "x-ray", "yam", "zucchini"
        };

    public void OnBackClick() {
        MWTool.loadSceneAsync("WP4.2");
    }

    private void enableMazeGame() {        
        tfSpiritGirl.gameObject.SetActive(false);
    }

    //添加TPR
    public void showTpr() {
        tpr.SetActive(true);
        // hideTpr is passed as the callback, so tpr is hidden again by the animation controller.
        animController.playAnimation(MainLoader.selectedLetter, hideTpr, false);
    }

    private void hideTpr() {
        tpr.SetActive(false);
    }


    public bool canClickLetter = true;
}
