// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes loaded at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single exists here; Unity also has Additive.
    /// </summary>
    public enum LoadSceneMode
    {
        Single = 0,
    }

    public struct Scene
    {
        internal string m_name;
        internal int m_buildIndex;

        internal Scene(string name, int buildIndex)
        {
            m_name = name;
            m_buildIndex = buildIndex;
        }

        public string name { get { return m_name ?? ""; } }
        public int buildIndex { get { return m_buildIndex; } }
    }

    public static class SceneManager
    {
        sealed class PendingLoad
        {
            public string name;
            public int buildIndex;
            public LoadSceneMode mode;
            public AsyncOperation operation;
        }

        static readonly List<PendingLoad> s_pending = new List<PendingLoad>();
        static Scene s_active = new Scene("", -1);

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return s_active; }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Queue(sceneName, mode);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            string name = NameOf(sceneBuildIndex);
            if (name != null) Queue(name, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return Queue(sceneName, mode);
        }

        static string NameOf(int buildIndex)
        {
            if (buildIndex >= 0 && buildIndex < Player.ScenesInBuild.Count) return Player.ScenesInBuild[buildIndex];
            Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings.");
            return null;
        }

        static AsyncOperation Queue(string name, LoadSceneMode mode)
        {
            PendingLoad load = new PendingLoad();
            load.name = name;
            // A name that is not in the build list is still queued and loaded here, with build
            // index -1; Unity logs an error and loads nothing.
            load.buildIndex = Player.ScenesInBuild.IndexOf(name);
            load.mode = mode;
            load.operation = new AsyncOperation();
            s_pending.Add(load);
            return load.operation;
        }

        // The end of the frame: pending loads take effect in the order they were asked for.
        internal static void ProcessLoads()
        {
            while (s_pending.Count > 0)
            {
                PendingLoad load = s_pending[0];
                s_pending.RemoveAt(0);
                Scene scene = new Scene(load.name, load.buildIndex);
                if (load.mode == LoadSceneMode.Single)
                {
                    Player.DestroySceneRoots();
                    s_active = scene;
                }
                Player.LoadedScenes.Add(load.name);
                load.operation.m_isDone = true;
                Action<Scene, LoadSceneMode> handler = sceneLoaded;
                if (handler != null)
                {
                    try
                    {
                        handler(scene, load.mode);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                Player.ProcessDestroys();
            }
        }

        internal static void ResetState()
        {
            s_pending.Clear();
            s_active = new Scene("", -1);
            sceneLoaded = null;
        }
    }
}
