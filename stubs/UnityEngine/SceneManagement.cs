// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode). Scenes are not
// files here: the start registers code that builds each one; LoadScene is carried out at the end of
// the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        internal readonly string name;
        internal readonly int buildIndex;
        internal readonly Action build;

        internal SceneData(string name, int buildIndex, Action build)
        {
            this.name = name;
            this.buildIndex = buildIndex;
            this.build = build;
        }
    }

    public struct Scene
    {
        internal SceneData data;
        public string name { get { return data != null ? data.name : ""; } }
        public int buildIndex { get { return data != null ? data.buildIndex : -1; } }
    }

    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public static class SceneManager
    {
        internal static readonly SceneData dontDestroyOnLoad = new SceneData("DontDestroyOnLoad", -1, null);
        internal static SceneData active = new SceneData("", -1, null);
        static readonly Dictionary<string, SceneData> byName = new Dictionary<string, SceneData>();
        static readonly Dictionary<int, SceneData> byIndex = new Dictionary<int, SceneData>();

        public static Scene GetActiveScene() { return new Scene { data = active }; }

        /// <summary>At the end of the frame: objects not kept by DontDestroyOnLoad are destroyed, the scene
        /// is built, then its active objects get Awake and OnEnable.</summary>
        public static void LoadScene(string sceneName)
        {
            if (byName.TryGetValue(sceneName, out SceneData scene)) Lifecycle.pendingScene = scene;
            else Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (byIndex.TryGetValue(sceneBuildIndex, out SceneData scene)) Lifecycle.pendingScene = scene;
            else Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
        }

        // Start/tests only: not Unity API. Registers the code that builds a scene; the objects that
        // `new GameObject(...)` creates while it runs belong to that scene. Registering a name again
        // replaces it.
        public static void Register(string name, int buildIndex, Action build)
        {
            var scene = new SceneData(name, buildIndex, build);
            byName[name] = scene;
            byIndex[buildIndex] = scene;
        }
    }
}
