// Stand-in for the EasyAR SDK (1.x): image trackers and image targets, fed by a simulated camera.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EasyAR
{
    public class ImageTrackerBaseBehaviour : MonoBehaviour
    {
        [NonSerialized]
        bool _stopped;

        // Tracks from the start until StopTrack, while enabled on an active object.
        internal bool IsTracking
        {
            get { return !_stopped && enabled && gameObject.activeInHierarchy; }
        }

        public bool StartTrack()
        {
            _stopped = false;
            ARCameraSim.Refresh();
            return true;
        }

        public bool StopTrack()
        {
            _stopped = true;
            ARCameraSim.Refresh();
            return true;
        }
    }

    public class ImageTrackerBehaviour : ImageTrackerBaseBehaviour
    {
    }

    public class ImageTargetBaseBehaviour : MonoBehaviour
    {
        [SerializeField]
        string _name;
        [SerializeField]
        string _path;

        [NonSerialized]
        ImageTrackerBaseBehaviour _tracker;
        [NonSerialized]
        string _boundImage;
        [NonSerialized]
        internal bool seen;

        public event Action<ImageTargetBaseBehaviour> TargetFound;
        public event Action<ImageTargetBaseBehaviour> TargetLost;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        // The target list (JSON) the image is read from.
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        // The image this target recognises: the one named when it was bound (renaming it later
        // does not change the loaded image), else its current Name. A mirrored target list holds
        // the mirrored cards, so "c" read from targets_lower_flipped.json is the card "c_flipped".
        internal string ImageName
        {
            get
            {
                string image = _boundImage ?? _name;
                bool mirrored = _path != null && _path.Contains("_flipped") && !image.EndsWith("_flipped");
                return mirrored ? image + "_flipped" : image;
            }
        }

        internal bool CanRaiseEvents
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }

        internal bool IsTrackable
        {
            get
            {
                if (!CanRaiseEvents) return false;
                if (ReferenceEquals(_tracker, null)) return true;
                return _tracker != null && _tracker.IsTracking;
            }
        }

        public bool Bind(ImageTrackerBaseBehaviour tracker)
        {
            _tracker = tracker;
            _boundImage = _name;
            return true;
        }

        // A tracked target shows the renderers beneath it, and hides them when it is lost.
        internal void ShowContent(bool shown)
        {
            foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true)) renderer.enabled = shown;
        }

        internal void RaiseFound()
        {
            if (TargetFound != null) TargetFound(this);
        }

        internal void RaiseLost()
        {
            if (TargetLost != null) TargetLost(this);
        }

        void Awake()
        {
            ARCameraSim.Register(this);
        }

        void OnDestroy()
        {
            ARCameraSim.Unregister(this);
        }
    }

    public class ImageTargetBehaviour : ImageTargetBaseBehaviour
    {
    }

    /// <summary>
    /// The camera (not EasyAR API): the host says which printed images are in front of it.
    /// An image in view is found by every target that recognises it and is enabled, on an active
    /// object, and tracked (its tracker, when bound, is tracking): at once, or on the first frame that holds;
    /// it stays found until it leaves the view (TargetLost) or the target stops being tracked.
    /// Events are raised only while the target is enabled and its object active.
    /// </summary>
    public static class ARCameraSim
    {
        static readonly HashSet<string> s_inView = new HashSet<string>();
        static readonly List<ImageTargetBaseBehaviour> s_targets = new List<ImageTargetBaseBehaviour>();
        static ARCameraDriver s_driver;

        // The image of the target named targetName comes into view.
        public static void Show(string targetName)
        {
            EnsureDriver();
            s_inView.Add(targetName);
            Refresh();
        }

        // The image of the target named targetName leaves the view.
        public static void Hide(string targetName)
        {
            EnsureDriver();
            s_inView.Remove(targetName);
            Refresh();
        }

        internal static void Register(ImageTargetBaseBehaviour target)
        {
            EnsureDriver();
            if (!s_targets.Contains(target)) s_targets.Add(target);
        }

        internal static void Unregister(ImageTargetBaseBehaviour target)
        {
            s_targets.Remove(target);
        }

        internal static void Refresh()
        {
            // Handlers may create or destroy targets while this runs.
            foreach (ImageTargetBaseBehaviour target in s_targets.ToArray())
            {
                if (target == null)
                {
                    s_targets.Remove(target);
                    continue;
                }
                bool found = target.IsTrackable && s_inView.Contains(target.ImageName);
                if (found && !target.seen)
                {
                    target.seen = true;
                    target.ShowContent(true);
                    target.RaiseFound();
                }
                else if (!found && target.seen)
                {
                    target.seen = false;
                    target.ShowContent(false);
                    if (target.CanRaiseEvents) target.RaiseLost();
                }
            }
        }

        static void EnsureDriver()
        {
            if (s_driver != null) return;
            GameObject go = new GameObject("EasyAR Camera");
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_driver = go.AddComponent<ARCameraDriver>();
        }

        // The driver goes only when the whole player is reset: the view and its targets go with it.
        internal static void Clear(ARCameraDriver driver)
        {
            if (!ReferenceEquals(driver, s_driver)) return;
            s_inView.Clear();
            s_targets.Clear();
            s_driver = null;
        }
    }

    internal sealed class ARCameraDriver : MonoBehaviour
    {
        void Update()
        {
            ARCameraSim.Refresh();
        }

        void OnDestroy()
        {
            ARCameraSim.Clear(this);
        }
    }
}
