/*
 * Each test adds one behaviour through Boot, advances the simulated clock with Player.Frame or
 * Player.Run, and checks the result on transforms, images, sounds, tracking events or the messages
 * captured in Player.Log. Timed cases assert the state at chosen instants, so the durations passed
 * to Player.Run pin each component's timings. Tests that depend on static state, such as
 * MWDebug.showDebug or MainLoader.selectedLetter, set it themselves before building the objects
 * that read it.
 */
using System.Collections.Generic;
using System.Linq;
using EasyAR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MWDebugComponentTests : World
{
    [Fact]
    public void ShowDebugOffSilencesLogWarningAndError()
    {
        // Clearing first makes the counts below exact: three messages with logging on, and still
        // three after the silenced calls.
        Player.Log.Clear();
        MWDebug.Log("log");
        MWDebug.LogWarning("warning");
        MWDebug.LogError("error");
        Assert.Equal(new[] { "log", "warning", "error" }, Player.Log);
        MWDebug.showDebug = false;
        try
        {
            MWDebug.Log("log");
            MWDebug.LogWarning("warning");
            MWDebug.LogError("error");
            Assert.Equal(3, Player.Log.Count);
        }
        finally
        {
            // Restored in finally because showDebug is static, and a failed assertion would
            // otherwise leave logging off for later tests.
            MWDebug.showDebug = true;
        }
    }
}

public class ClickTestComponentTests : World
{
    [Fact]
    public void ClickAndPointerDownEachLog()
    {
        GameObject button = Boot.Add<ClickTest>("Button").gameObject;
        Player.Frame();
        // Each handler is sent straight to the button, so Last() sees only the message from the
        // event just sent.
        ExecuteEvents.Execute(button, new PointerEventData(), ExecuteEvents.pointerDownHandler);
        Assert.Equal("On Pointer Down", Player.Log.Last());
        ExecuteEvents.Execute(button, new PointerEventData(), ExecuteEvents.pointerClickHandler);
        Assert.Equal("On Obj click", Player.Log.Last());
    }
}

public class TrackerControlComponentTests : World
{
    [Fact]
    public void DStopsAndSStartsTracking()
    {
        TrackerControl control = Boot.Add<TrackerControl>("Tracker");
        // The tracker sits on the control's own object and is bound to the target before the first
        // frame.
        control.tracker = control.gameObject.AddComponent<ImageTrackerBehaviour>();
        ImageTargetBehaviour target = Boot.Add<ImageTargetBehaviour>("cat");
        target.Name = "cat";
        target.Bind(control.tracker);
        int found = 0;
        target.TargetFound += t => found++;
        Player.Frame();

        // D stops tracking, so the cat shown below raises no TargetFound; S restarts it, and the
        // still-visible cat is found once, taking found from 0 to 1.
        Player.PressKey(KeyCode.D);
        Player.Frame();
        ARCameraSim.Show("cat");
        Player.Frame();
        Assert.Equal(0, found);
        Player.PressKey(KeyCode.S);
        Player.Frame();
        Assert.Equal(1, found);
    }
}

public class TweenScaleComponentTests : World
{
    [Fact]
    public void ScalesToEndValueAndBackInALoop()
    {
        Transform icon = Boot.Add<TweenScale>("Icon").transform;
        // The scale goes from 1 down to 0.8 and back, one second each way: 0.8 at 1 s, 1 at 2 s,
        // and halfway down again, 0.9, at 2.5 s.
        Player.Run(1f);
        Assert.Equal(0.8f, icon.localScale.x, 2);
        Player.Run(1f);
        Assert.Equal(1f, icon.localScale.x, 2);
        Player.Run(0.5f);
        Assert.Equal(0.9f, icon.localScale.y, 2);

        GameObject still = Boot.Root("Still");
        // playOnAwake is set before activation so the component sees it when it wakes, and the
        // scale then stays at one.
        still.AddComponent<TweenScale>().playOnAwake = false;
        still.SetActive(true);
        Player.Run(0.5f);
        Assert.Equal(Vector3.one, still.transform.localScale);
    }
}

public class ShowAnimationComponentTests : World
{
    [Fact]
    public void ShowSlidesInAfterADelayAndHideSlidesOffAndDestroys()
    {
        ShowAnimation panel = Boot.Add<ShowAnimation>("Panel");
        panel.transform.localPosition = new Vector3(720, 0, 0);
        panel.v = new Vector3(10, 20, 0);
        // Showing waits before it moves: at 0.28 s the panel is still at 720, and by 1.38 s it has
        // reached v.
        panel.Show(true);
        Player.Run(0.28f);
        Assert.Equal(720f, panel.transform.localPosition.x);
        Player.Run(1.1f);
        Assert.Equal(panel.v, panel.transform.localPosition);

        // Hiding slides the panel off to the left within 1.2 s, and by 1.4 s the object is
        // destroyed, which Unity's overloaded == reports as null.
        panel.Show(false);
        Player.Run(1.2f);
        Assert.True(panel.transform.localPosition.x < 0f);
        Player.Run(0.2f);
        Assert.True(panel == null);
    }

    [Fact]
    public void TweenOutScreenEdgeForEachEdge()
    {
        // Each edge is checked at offsets 0 and 100, and the offset pulls the point toward the
        // centre by different amounts, e.g. 310 on the left, 590 at the top and 90 at the bottom.
        System.Func<ScreenEdge, float, Vector3> edge = ShowAnimation.TweenOutScreenEdge;
        Assert.Equal(new Vector3(-720, 0, 0), edge(ScreenEdge.Left, 0));
        Assert.Equal(new Vector3(-410, 0, 0), edge(ScreenEdge.Left, 100));
        Assert.Equal(new Vector3(720, 0, 0), edge(ScreenEdge.Right, 0));
        Assert.Equal(new Vector3(410, 0, 0), edge(ScreenEdge.Right, 100));
        Assert.Equal(new Vector3(0, 1280, 0), edge(ScreenEdge.Top, 0));
        Assert.Equal(new Vector3(0, 690, 0), edge(ScreenEdge.Top, 100));
        Assert.Equal(new Vector3(0, -780, 0), edge(ScreenEdge.Bottom, 0));
        Assert.Equal(new Vector3(0, -690, 0), edge(ScreenEdge.Bottom, 100));
    }
}

public class TransformAdjustComponentTests : World
{
    [Fact]
    public void SizeDeltaIsResetEveryFrame()
    {
        RectTransform rect = Boot.Add<TransformAdjust>("Fill").GetComponent<RectTransform>();
        // Two rounds with different sizes show that the reset happens on every frame, not only on
        // the first.
        for (int i = 1; i <= 2; i++)
        {
            rect.sizeDelta = new Vector2(100 * i, 50);
            Player.Frame();
            Assert.Equal(new Vector2(0, 0), rect.sizeDelta);
        }
    }
}

public class StopSoundOnDisableComponentTests : World
{
    [Fact]
    public void DisablingStopsThePlayingVoice()
    {
        StopSoundOnDisable stopper = Boot.Add<StopSoundOnDisable>("Page");
        // The voice is AudioController's shared source; deactivating the object and disabling only
        // the component must each stop it.
        AudioSource voice = AudioController.instance.GetAudioSource();
        AudioController.instance.SoundPlay("A", 1f);
        Assert.True(voice.isPlaying);
        stopper.gameObject.SetActive(false);
        Assert.False(voice.isPlaying);

        stopper.gameObject.SetActive(true);
        AudioController.instance.SoundPlay("B", 1f);
        stopper.enabled = false;
        Assert.False(voice.isPlaying);
    }
}

public class SoundListComponentTests : World
{
    [Fact]
    public void EachListGivesOneOfItsClipsAndAMissingListNull()
    {
        SoundList sounds = SoundList.instance;
        Assert.Equal("Correct", sounds.CorrectAnswerClip().name);
        Assert.Equal("Wrong", sounds.WrongAnswerClip().name);
        // Two clips are swapped in, so any random pick must be one of them.
        sounds.backgroundMusic = new List<AudioClip> { Resources.Load<AudioClip>("Audio/Bgm/One"), Resources.Load<AudioClip>("Audio/Bgm/Two") };
        Assert.Contains(sounds.BackgroundMusicClip().name, new[] { "One", "Two" });
        // A null list gives a null clip rather than an exception.
        sounds.answerWrong = null;
        Assert.Null(sounds.WrongAnswerClip());
    }
}

public class UGUISpriteAnimationComponentTests : World
{
    static GameObject Part(string name, Transform parent)
    {
        GameObject part = Boot.Add<Image>(name, parent).gameObject;
        Boot.Add<Image>("1", part.transform);
        Boot.Add<Image>("2", part.transform);
        return part;
    }

    static UGUISpriteAnimation Letter(string letter)
    {
        // Set before activation, because the body sprite and the part colours come from the
        // letter, e.g. "Bbody" for B.
        MainLoader.selectedLetter = letter;
        GameObject root = Boot.Root("Word");
        UGUISpriteAnimation anim = root.AddComponent<UGUISpriteAnimation>();
        anim.ImageSource = root.AddComponent<Image>();
        anim.Left = Part("Left", root.transform);
        anim.Right = Part("Right", root.transform);
        anim.Body = Boot.Add<Image>("Body", root.transform).gameObject;
        // Five frames, Frame0 to Frame4, so a looping animation wraps from 4 back to 0.
        anim.SpriteFrames = Enumerable.Range(0, 5).Select(i => Resources.Load<Sprite>("Sprites/Frame" + i)).ToList();
        anim.AutoPlay = true;
        anim.Loop = true;
        root.SetActive(true);
        Player.Frame();
        return anim;
    }

    // Runs frames until the animation shows another frame; the time that took.
    static float Step(UGUISpriteAnimation anim)
    {
        int frame = anim.mCurFrame, frames = 0;
        // The 100-frame cap ends the wait on a stopped animation, which then returns the cap's
        // time; the Stop check below relies on this.
        while (anim.mCurFrame == frame && frames < 100)
        {
            Player.Frame();
            frames++;
        }
        return frames * Player.FrameTime;
    }

    [Fact]
    public void FramesAdvanceAtFpsLoopAndTurnTheParts()
    {
        UGUISpriteAnimation anim = Letter("B");
        Assert.Equal("Bbody", anim.Body.GetComponent<Image>().sprite.name);
        Assert.Equal(UGUISpriteAnimation.getLetterColor("B2"), anim.Left.transform.Find("2").GetComponent<Image>().color);
        Assert.Equal(new Color(120 / 255f, 192 / 255f, 107 / 255f), anim.Right.transform.Find("1").GetComponent<Image>().color);
        Assert.Equal(new Vector3(-195, -213, 0), anim.Right.transform.localPosition);
        Assert.Equal(new Vector3(-125, -207, 0), anim.Left.transform.localPosition);

        // About 0.2 s per frame, roughly five frames a second.
        Assert.InRange(Step(anim), 0.18f, 0.24f);
        Assert.Equal(1, anim.mCurFrame);
        Assert.Equal("Frame1", anim.ImageSource.sprite.name);
        // Unity reads eulerAngles back in the 0 to 360 range, so 354 is a 6 degree turn below
        // zero.
        Assert.Equal(354f, anim.Right.transform.eulerAngles.z, 3);
        Assert.Equal(321f, anim.Left.transform.eulerAngles.z, 3);
        Step(anim);
        Assert.Equal(336f, anim.Right.transform.eulerAngles.z, 3);
        Assert.Equal(341f, anim.Left.transform.eulerAngles.z, 3);
        // Three more steps pass frames 3 and 4 and wrap to 0, since Loop is on.
        Step(anim);
        Step(anim);
        Step(anim);
        Assert.Equal(0, anim.mCurFrame);
        Assert.Equal(12f, anim.Right.transform.eulerAngles.z, 3);
    }

    [Fact]
    public void ReverseWrapsAndStopOrRewindShowFrameZero()
    {
        UGUISpriteAnimation anim = Letter("Z");
        // Playing backward from frame 0 wraps to the last frame, 4.
        anim.PlayReverse();
        Step(anim);
        Assert.Equal(4, anim.mCurFrame);
        Assert.Equal("Frame4", anim.ImageSource.sprite.name);
        anim.Stop();
        Assert.Equal("Frame0", anim.ImageSource.sprite.name);
        Assert.False(anim.IsPlaying);
        Assert.True(Step(anim) > 1f);

        // Without Loop, starting from frame 0, four steps reach frame 4; the fifth finds no next
        // frame and hits the cap, and the animation has stopped on Frame4.
        anim.Loop = false;
        anim.Play();
        for (int i = 0; i < 5; i++)
        {
            Step(anim);
        }
        Assert.False(anim.IsPlaying);
        Assert.Equal("Frame4", anim.ImageSource.sprite.name);
        anim.Rewind();
        Assert.Equal("Frame0", anim.ImageSource.sprite.name);
        Assert.True(anim.IsPlaying);
    }
}
