using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EasyAR;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The scenes of the free scanner, its downloads, the slot machine and the sign-up.
/// </summary>
static class ScannerScenes
{
    // WP9: the scanner, its card set (targets under "Targets") and the models named on the device.
    public static WP9UICtrl Scanner(string device, params string[] models)
    {
        foreach (string model in models)
        {
            File.WriteAllText(Path.Combine(device, model + ".assetbundle"), "model");
        }
        GameObject root = Boot.Root("WP9");
        WP9UICtrl ui = root.AddComponent<WP9UICtrl>();
        ui.modelParent = Boot.Node("Models", root.transform).transform;
        ui.targetParent = Boot.Node("Targets", root.transform).transform;
        ui.tpr = Boot.Node("Tpr", root.transform);
        ui.tpr.AddComponent<Animator>();
        ui.tpr.AddComponent<TprAnim>();
        AllARCard cards = root.AddComponent<AllARCard>();
        cards.frontCameraLoader = root.AddComponent<ImageTrackerBehaviour>();
        cards.imageTargetParent = ui.targetParent;
        GameObject target = Boot.Root("ImageTarget");
        target.AddComponent<ImageTargetBehaviour>();
        cards.imageTargetPrefab = Player.Prefab(target);
        root.SetActive(true);
        Player.Run(0.1f);
        return ui;
    }

    public static bool Thrown()
    {
        return Player.Log.Any(line => line.Contains("Exception"));
    }
}

public class ScannerTests : World
{
    AudioSource Voice { get { return AudioController.instance.audioSource; } }

    [Fact]
    public void LetterCardRepeatsItsTprWhileInView()
    {
        WP9UICtrl ui = ScannerScenes.Scanner(dataPath);
        Assert.False(ui.tpr.activeSelf);

        ARCameraSim.Show("B");
        Assert.True(ui.tpr.activeSelf);
        Assert.Equal("B", Voice.clip.name);
        Player.Run(2.5f);
        AudioSource tprVoice = ui.tpr.GetComponent<AudioSource>();
        Assert.True(tprVoice.isPlaying);
        Assert.Equal("B", tprVoice.clip.name);
        Assert.True(ui.tpr.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 1f);

        ARCameraSim.Show("B_flipped");
        ARCameraSim.Hide("B");
        Assert.True(ui.tpr.activeSelf);
        ARCameraSim.Hide("B_flipped");
        Assert.False(ui.tpr.activeSelf);
        Assert.False(ScannerScenes.Thrown());
    }

    [Fact]
    public void WordCardLoadsPlacesAndSoundsItsModel()
    {
        WP9UICtrl ui = ScannerScenes.Scanner(dataPath, "cat", "apple");

        ARCameraSim.Show("cat");
        Assert.Same(Resources.Load<AudioClip>("Audio/Word/cat"), Voice.clip);
        Player.Frame();
        GameObject cat = ui.modelParent.GetChild(0).gameObject;
        Assert.True(cat.activeSelf);
        Assert.Equal(LayerMask.NameToLayer("WordModel"), cat.layer);
        Player.Run(1.1f);
        Assert.Same(Resources.Load<AudioClip>("Audio/WordInChanise/cat"), Voice.clip);
        Assert.True(Voice.isPlaying);
        ARCameraSim.Hide("cat");
        Assert.False(cat.activeSelf);

        Voice.Stop();
        ARCameraSim.Show("apple");
        Player.Frame();
        Transform appleTarget = ui.targetParent.Find("apple");
        GameObject apple = appleTarget.GetChild(0).gameObject;
        Assert.True(apple.activeSelf);
        Assert.Equal(new Vector3(0f, 0f, -0.4f), apple.transform.localPosition);
        Assert.False(Voice.isPlaying);
        ARCameraSim.Hide("apple");
        Assert.False(apple.activeSelf);

        ARCameraSim.Show("dog");
        Player.Run(1f);
        Assert.True(NotifyWindow.instance.panel.activeSelf);
        Assert.Equal("模型加载失败", NotifyWindow.instance.messageText.text);
        NotifyWindow.instance.btnOk.onClick.Invoke();
        Assert.False(NotifyWindow.instance.panel.activeSelf);
        Assert.False(ScannerScenes.Thrown());
    }

    [Fact]
    public void AtMostNineModelsStayAndALateModelStartsHidden()
    {
        string[] words = { "cat", "cup", "cap", "dog", "dig", "dot", "pen", "net", "pet", "fin" };
        WP9UICtrl ui = ScannerScenes.Scanner(dataPath, words);
        foreach (string word in words)
        {
            ARCameraSim.Show(word);
            Player.Frame();
            ARCameraSim.Hide(word);
        }
        Player.Frame();
        Assert.Equal(9, ui.modelParent.childCount);
        Assert.Equal(words.Skip(1), ui.modelParent.Cast<Transform>().Select(t => t.name.Replace("(Clone)", "")));

        ARCameraSim.Show("cat");
        ARCameraSim.Hide("cat");
        Player.Frame();
        Assert.False(ui.modelParent.Cast<Transform>().Last().gameObject.activeSelf);
        Assert.Equal(9, ui.modelParent.childCount);
    }
}
