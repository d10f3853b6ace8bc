using UnityEngine;
using System.Collections.Generic;
using EasyAR;

/// <summary>
/// The free scanner's card set: a plain and a mirrored target for every letter card ("A".."Z"),
/// fruit card and spelling-word card. A card in view shows its model or letter animation through
/// WP9UICtrl and is sounded; when it leaves the view the model is hidden.
/// </summary>
public class AllARCard : ARCard
{
    public GameObject imageTargetPrefab;
    public Transform imageTargetParent;

    public static AllARCard instance = null;

    private List<string> _cardNames = new List<string>();

    // Targets in view now; a card counts as in view while its plain or mirrored target is.
    private List<ImageTargetBaseBehaviour> _foundTargets = new List<ImageTargetBaseBehaviour>();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        _initTargetList();
    }

    void _initTargetList()
    {
        foreach (string letter in MWDefine.arrLetters)
        {
            _initImageTarget(letter, "targets.json", "targets_flipped.json");
        }

        // Fruit cards keep the plain word, so WP9UICtrl treats them as fruit models.
        foreach (string word in MWDefine.arrWords)
        {
            _initImageTarget(word, "targets.json", "targets_flipped.json");
        }

        foreach (KeyValuePair<string, List<string>> pair in MWDefine.getAllWords())
        {
            foreach (string word in pair.Value)
            {
                _initImageTarget(MWDefine.wordEx(word), "word_targets.json", "word_targets_flipped.json");
            }
        }
    }

    void _initImageTarget(string targetName, string configPath, string flippedConfigPath)
    {
        // Some words belong to two letters ("sad"); each card gets its targets once.
        if (_cardNames.Contains(targetName))
        {
            return;
        }
        _cardNames.Add(targetName);

        _instantiate(targetName, configPath, frontCameraLoader);
        _instantiate(targetName + "_flipped", flippedConfigPath, frontCameraLoader);
    }

    void _instantiate(string targetName, string configPath, ImageTrackerBehaviour tracker)
    {
        GameObject imageTarget = Instantiate(imageTargetPrefab);
        // Named after the target, so WP9UICtrl can find a fruit card's object to hold its model.
        imageTarget.name = targetName;
        imageTarget.transform.parent = imageTargetParent;
        imageTarget.transform.localPosition = Vector3.zero;
        imageTarget.transform.localScale = new Vector3(1, 1, 1);
        imageTarget.transform.localRotation = Quaternion.identity;

        ImageTargetBehaviour behaviour = imageTarget.GetComponent<ImageTargetBehaviour>();
        behaviour.Path = configPath;
        behaviour.Name = targetName;

        behaviour.Bind(tracker);
        behaviour.TargetFound += onTargetFound;
        behaviour.TargetLost += onTargetLost;
        behaviour.enabled = true;
    }

    /// <summary>
    /// The card a target stands for: "cat_flipped" gives "cat".
    /// </summary>
    string _cardName(ImageTargetBaseBehaviour behaviour)
    {
        string name = behaviour.Name;
        if (name.EndsWith("_flipped"))
        {
            name = name.Substring(0, name.Length - "_flipped".Length);
        }
        return name;
    }

    public override void targetFound(ImageTargetBaseBehaviour behaviour)
    {
        if (!_foundTargets.Contains(behaviour))
        {
            _foundTargets.Add(behaviour);
        }

        string name = _cardName(behaviour);
        Debug.Log("Found: " + name);

        WP9UICtrl.instance.showModel(name);
        if (name.Length == 1)
        {
            WP9UICtrl.instance.playLetterSound(name);
        }
        else
        {
            WP9UICtrl.instance.playWordSound(name);
        }
    }

    public override void targetLost(ImageTargetBaseBehaviour behaviour)
    {
        _foundTargets.Remove(behaviour);

        string name = _cardName(behaviour);
        if (!targetFound(name))
        {
            WP9UICtrl.instance.hideModel(name);
        }
    }

    /// <summary>
    /// Whether the card of this name is in view now.
    /// </summary>
    public bool targetFound(string targetName)
    {
        foreach (ImageTargetBaseBehaviour behaviour in _foundTargets)
        {
            if (behaviour != null && _cardName(behaviour) == targetName)
            {
                return true;
            }
        }
        return false;
    }
}
