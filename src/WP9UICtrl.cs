/*
 * Shows the 3D content for a recognised target and plays letter and word sounds. A single capital
 * letter activates tpr and hands the letter to its TprAnim, while any other name shows a cached
 * model or starts loadModel. loadModel reads an asset bundle from persistentDataPath through WWW
 * and passes its main asset to initModel. initModel places a copy, records it in _modelDict and
 * _modelList in insertion order, and evicts the oldest once the count reaches maxModel. Clips are
 * loaded from Resources once and cached in _sounds, and tprAnim is only set once Start has run.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;
using BRIBEZA.ThreeD.GuideMain;

public class WP9UICtrl : MonoBehaviour
{
    public RuntimeAnimatorController animController;
    public Transform modelParent;
    public Transform appleModelParent;
    public Transform targetParent;

    public GameObject tpr;
    TprAnim tprAnim;

    private Animator _letterAnim;
    private Animator _wordAnim;

    /// <summary>
    /// Allows one bundle load at a time, so a loadModel started while this is true does nothing,
    /// and that target stays unloaded until it is shown again.
    /// </summary>
    private bool isLoadingAsset = false;

    WWW www;

    /// <summary>
    /// With 10, the tenth tracked model makes initModel destroy the oldest, so at most nine stay
    /// cached.
    /// </summary>
    private int maxModel = 10;
    /// <summary>
    /// Null results from a missing resource are cached too, so a missing clip is not looked up
    /// again.
    /// </summary>
    private Dictionary<string, AudioClip> _sounds = new Dictionary<string, AudioClip>();
    // 模型列表
    private Dictionary<string, GameObject> _modelDict = new Dictionary<string, GameObject>();
    // 当前 3D 模型
    private List<string> _modelList = new List<string>();

    private List<string> _currentLoadingModel = new List<string>();
    /// <summary>
    /// Only the first instance is stored, and later ones leave it unchanged.
    /// </summary>
    public static WP9UICtrl instance = null;

    void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
    }

    void OnEnable()
    {
        // 开启 Bgm
        if (AudioController.instance != null)
            AudioController.instance.PlayBgm("Bgm_Pinduwu");
    }

    IEnumerator Start()
    {
        yield return null;
        tpr.SetActive(false);
        tpr.transform.localScale = new Vector3(10, 10, 10);

        if (tprAnim == null)
        {
            // Passing true also searches inactive children, which is needed because tpr was just
            // deactivated.
            tprAnim = tpr.GetComponentInChildren<TprAnim>(true);
        }
    }

    public void playLetterSound(string letter)
    {
        if (AudioController.instance != null)
            AudioController.instance.PlaySound(_getLetterSound(letter), 1f);
    }

    public void playWordSound(string word)
    {
        // 屏蔽掉播放单词的功能
        if (MWDefine.isFruitWord(word))
        {
            return;
        }
        StartCoroutine(PlayNewWordSound(word));
    }

    IEnumerator PlayNewWordSound(string currentClip)
    {
        AudioClip clip = _getWordSound(currentClip);
        if (AudioController.instance != null)
            AudioController.instance.PlaySound(clip, 1f);
        // Waits for the English clip's length so the Chinese clip starts after it, at once when
        // there is no English clip.
        yield return new WaitForSeconds(clip != null ? clip.length : 0f);
        if (AudioController.instance != null)
            AudioController.instance.PlaySound(_getWordInChaniseSound(currentClip), 1f);
    }

    /// <summary>
    /// Checks the cache before Resources.Load, e.g. "b" loads Audio/Letter/b once and reuses it
    /// afterwards.
    /// </summary>
    private AudioClip _getLetterSound(string letter)
    {
        if (_sounds.ContainsKey(letter))
        {
            return _sounds[letter];
        }
        string path = string.Format("Audio/Letter/{0}", letter);
        AudioClip clip = Resources.Load<AudioClip>(path);
        _sounds.Add(letter, clip);
        return clip;
    }

    private AudioClip _getWordSound(string word)
    {
        if (_sounds.ContainsKey(word)) 
        {
            return _sounds[word];
        }
        string path = string.Format("Audio/Word/{0}", word);
        AudioClip clip = Resources.Load<AudioClip>(path);
        _sounds.Add(word, clip);
        return clip;
    }

    /// <summary>
    /// Keys get the suffix "new", e.g. "cat" becomes "catnew", so the Chinese clip and the English
    /// clip of the same word can share _sounds.
    /// </summary>
    AudioClip _getWordInChaniseSound(string word)
    {
        if (_sounds.ContainsKey(word + "new"))
        {
            return _sounds[word + "new"];
        }

        string path = null;
        AudioClip clip = null;

        path = string.Format("Audio/WordInChanise/{0}", word);
        clip = Resources.Load<AudioClip>(path);
        _sounds.Add(word + "new", clip);
        return clip;
    }

    /// <summary>
    /// A one-character name that changes under ToLower, e.g. "A", counts as a letter, while "a" or
    /// "apple" take the model path. Letters return before modelSetActive, so models shown earlier
    /// stay visible.
    /// </summary>
    public void showModel(string target)
    {
        if (target.Length == 1 && target.ToLower() != target)
        {
            tpr.SetActive(true);

            tprAnim.showAnimation(target);

            return;
        }

        // Hides every cached model first, so only the requested one ends up active.
        modelSetActive();
        if (_modelDict.ContainsKey(target))
        {
            _modelDict[target].SetActive(true);
        }
        else
        {
            StartCoroutine(loadModel(target));
        }
    }

    public void hideModel(string target)
    {
        if (_modelDict.ContainsKey(target))
        {
            _modelDict[target].SetActive(false);
        }

        if (target.Length == 1 && target.ToLower() != target) {
            tpr.SetActive(false);
            return;
        }
    }

    private bool hasModelInStreamingAsset(string targetName)
    {
        // Only the Android folder is checked, e.g.
        // streamingAssetsPath/Model/Android/apple.assetbundle.
        string srcAssetPath = string.Format("{0}/Model/Android/{1}.assetbundle", Application.streamingAssetsPath, targetName);
        if (File.Exists(srcAssetPath))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only persistentDataPath/targetName.assetbundle is loaded, and when it is absent a failure
    /// message is shown and nothing is cached.
    /// </summary>
    IEnumerator loadModel(string targetName)
    {
        Resources.UnloadUnusedAssets();

        if(!isLoadingAsset)
        {
            NotifyWindow.instance.showMessage("正在加载资源,请稍后.", 0, null, null);

            isLoadingAsset = true;

            if(!_currentLoadingModel.Contains(targetName))
            {
                long startTime = System.DateTime.Now.Ticks;

                Debug.Log("Start Load Obejct, time: " + System.DateTime.Now.Ticks);

                _currentLoadingModel.Add(targetName);
                string url = string.Empty;

                string wordModelFilePath = string.Format("{0}/{1}.assetbundle", Application.persistentDataPath, targetName);

                if(File.Exists(wordModelFilePath))
                {
                    url = "file:///" + string.Format("{0}/{1}.assetbundle", Application.persistentDataPath, targetName);
                    DebugProcess.addLog("Url: " + url);
                    // The yield suspends until the read finishes or fails.
                    www = new WWW(MWTool.UrlEncode(url));
                    yield return www;

                    // Both guards are cleared before the result is checked, so a later showModel
                    // can retry even after an error.
                    isLoadingAsset = false;

                    if(_currentLoadingModel.Contains(targetName))
                    {
                        _currentLoadingModel.Remove(targetName);
                    }

                    if (www.error != null) // failed
                    {
                        Debug.LogError("Cannot load model, " + www.error);
                    }
                    else//load succes
                    {
                        // initModel makes its own instance, so the bundle is unloaded with false
                        // afterwards, which keeps the assets that instance uses.
                        UnityEngine.Object obj = www.assetBundle.mainAsset;
                        initModel(obj as GameObject, targetName);

                        DebugProcess.addLog("Instantiate Obejct end, time: " + (System.DateTime.Now.Ticks - startTime) / 10000000.0);
                        www.assetBundle.Unload(false);
                    }
                    www.Dispose();
                    www = null;
                    GC.Collect();
                }
                else
                {
                    // Both guards are reset before yield break, so the next request for this
                    // target can try again.
                    isLoadingAsset = false;
                    _currentLoadingModel.Remove(targetName);

                    NotifyWindow.instance.showMessage("模型加载失败", 1, null, null);
                    yield break;
                }
            }
            else
            {
                DebugProcess.addLog("Loadinging " + targetName);
            }

            // Runs on every path except a missing model, whose message waits for OK, and when a
            // load is already running, where the first load's message stays until it finishes.
            NotifyWindow.instance.hideMessage();
        }
    }

    /// <summary>
    /// modelName defaults to the asset name without extension. Fruit words go under the child of
    /// targetParent with that name, or under modelParent when no such child exists. Other words go
    /// on the WordModel layer under modelParent.
    /// </summary>
    public void initModel(GameObject go, string modelName = null)
    {
        long dateStart = System.DateTime.Now.Ticks;

        Debug.Log("Start Init Obejct, time: " + System.DateTime.UtcNow);

        if (modelName == null)
        {
            modelName = Path.GetFileNameWithoutExtension(go.name);
        }

        GameObject model = GameObject.Instantiate(go);

        Transform parent = null;
        if(!MWDefine.isFruitWord(modelName))
        {
            MWTool.setLayer(model, "WordModel");            

            parent = modelParent;
        }
        else
        {
            parent = targetParent.Find(modelName);
        }

        if (parent == null)
        {
            parent = modelParent;
        }
        DebugProcess.addLog("Model parent + " + parent);

        model.transform.parent = parent;

        // Fruit models end at z -0.4, since this value is overwritten below, and get a fixed
        // rotation. Other models are reset to the parent's origin.
        model.transform.localPosition = new Vector3(0f, 0f, -0.2f);
        if (MWDefine.isFruitWord(modelName))
        {
            model.transform.localScale = new Vector3(1f, 1f, 1f);
            model.transform.localRotation = Quaternion.Euler(new Vector3(-90f, 0f, -180f));
        }
        else
        {
            model.transform.localScale = new Vector3(1f, 1f, 1f);
            model.transform.localEulerAngles = Vector3.zero;
            model.transform.localPosition = Vector3.zero;
        }

        // An existing name keeps its earlier entry, and the new instance is not added to either
        // collection.
        if (!_modelDict.ContainsKey(modelName))
        {
            _modelList.Add(modelName);
            _modelDict.Add(modelName, model);
        }

        // Eviction runs after the add, so with 10 names the first-added one is removed, never the
        // new last one.
        if(_modelList.Count >= maxModel)
        {
            removeFirstModel();
        }

        if (MWDefine.isFruitWord(modelName))
        {
            model.transform.localPosition = new Vector3(0f, 0f, -0.4f);
            ModelAnim anim = model.AddComponent<ModelAnim>();
            anim.init(modelName);
        }

        // The model stays hidden unless AllARCard reports its target as found, so a load that
        // finishes after the card is lost shows nothing.
        if(!AllARCard.instance.targetFound(modelName))
        {
            model.SetActive(false);
        }
        Debug.Log("Model " + modelName + " inited, time: " + (System.DateTime.Now.Ticks - dateStart) / 10000000.0);
    }

    private void modelSetActive()
    {
        // Each listed name has a dictionary entry, since initModel and removeFirstModel add and
        // remove both together.
        foreach(string modelName in _modelList)
        {
            _modelDict[modelName].SetActive(false);
        }
    }

    /// <summary>
    /// Returns true for fruit words and for single capital letters, using the same letter test as
    /// showModel and hideModel.
    /// </summary>
    private bool hasAnimation(string target)
    {
        if (MWDefine.isFruitWord(target))
        {
            return true;
        }
        if (target.Length == 1 && target != target.ToLower())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the Inspector value when set, and otherwise caches this object's Animator controller in
    /// animController.
    /// </summary>
    public RuntimeAnimatorController runtimeAnimatorController()
    {
        if (animController == null)
        {
            animController = this.gameObject.GetComponent<Animator>().runtimeAnimatorController;
        }
        return animController;
    }

    /// <summary>
    /// Removes the oldest name in insertion order, destroys its instance, then frees unused assets
    /// and runs a collection.
    /// </summary>
    private void removeFirstModel()
    {
        string firstModelName = _modelList[0];
        _modelList.RemoveAt(0);
        if(_modelDict.ContainsKey(firstModelName))
        {
            Destroy(_modelDict[firstModelName]);
            _modelDict.Remove(firstModelName);

            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
    }
}
