using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EasyAR;

/// <summary>
/// Base of the AR card scenes: holds the image tracker the targets are bound to, loads word models
/// from their asset bundles and passes target events on to the overridable targetFound/targetLost.
/// </summary>
public class ARCard : MonoBehaviour
{
    public ImageTrackerBehaviour frontCameraLoader;

    /// <summary>
    /// The model loaded last by loadAsset.
    /// </summary>
    protected GameObject threeDModel;

    /// <summary>
    /// Loaded models by the name they were loaded with; each starts hidden.
    /// </summary>
    protected Dictionary<string, GameObject> _modelDict = new Dictionary<string, GameObject>();

    protected string _currentTarget = string.Empty;
    protected AudioClip _targetSound;
    protected AudioClip _foundSound;
    protected string _notifySoundPath = "Audio/Notify/Great";
    protected bool _gameComplete;

    /// <summary>
    /// Loads persistentDataPath/&lt;modelName&gt;.assetbundle and instantiates its main asset, hidden.
    /// A model already loaded is reused.
    /// </summary>
    protected IEnumerator loadAsset(string modelName)
    {
        if (_modelDict.ContainsKey(modelName) && _modelDict[modelName] != null)
        {
            threeDModel = _modelDict[modelName];
            yield break;
        }

        string path = string.Format("{0}/{1}.assetbundle", Application.persistentDataPath, modelName);
        WWW www = new WWW("file://" + path);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Cannot load model " + modelName + ", " + www.error);
            www.Dispose();
            yield break;
        }

        AssetBundle bundle = www.assetBundle;
        GameObject model = Instantiate(bundle.mainAsset) as GameObject;
        bundle.Unload(false);
        www.Dispose();

        if (model == null)
        {
            Debug.LogError("Model " + modelName + " has no GameObject");
            yield break;
        }

        model.name = modelName;
        model.transform.SetParent(transform, false);
        model.SetActive(false);

        _modelDict[modelName] = model;
        threeDModel = model;
    }

    protected IEnumerator showObjects(GameObject go)
    {
        if (go != null)
        {
            go.SetActive(true);
        }
        yield return null;
    }

    /// <summary>
    /// Hides every loaded model.
    /// </summary>
    protected void hideObjects()
    {
        foreach (GameObject model in _modelDict.Values)
        {
            if (model != null)
            {
                model.SetActive(false);
            }
        }
    }

    public void onTargetFound(ImageTargetBaseBehaviour behaviour)
    {
        targetFound(behaviour);
    }

    public void onTargetLost(ImageTargetBaseBehaviour behaviour)
    {
        targetLost(behaviour);
    }

    public virtual void targetFound(ImageTargetBaseBehaviour behaviour)
    {
    }

    public virtual void targetLost(ImageTargetBaseBehaviour behaviour)
    {
    }

    /// <summary>
    /// Plays the found sound and returns its length in seconds.
    /// </summary>
    public virtual float playFoundSound()
    {
        if (_foundSound == null)
        {
            _foundSound = Resources.Load<AudioClip>(_notifySoundPath);
        }
        if (_foundSound == null)
        {
            return 0;
        }

        if (AudioController.instance != null)
        {
            AudioController.instance.PlaySound(_foundSound);
        }
        return _foundSound.length;
    }

    public virtual void playTargetSound()
    {
        if (_targetSound != null && AudioController.instance != null)
        {
            AudioController.instance.PlaySound(_targetSound);
        }
    }

    /// <summary>
    /// Called when a model animation has finished.
    /// </summary>
    public virtual void animationCallback()
    {
    }
}
