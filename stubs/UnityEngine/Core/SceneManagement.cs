// Stand-in for the Unity engine's UnityEngine.SceneManagement: LoadScene asks the host to build the
// scene again: at the end of the frame every scene object is destroyed (EngineHost.Clear) and
// EngineHost.SceneLoader is called with the build index. Scene names come from
// SceneManager.SceneNames (set by the host; index i has name SceneNames[i]).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }

        public string name { get; internal set; }

        public bool isLoaded => true;

        public bool IsValid() => buildIndex >= 0;
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        public static List<string> SceneNames = new List<string>();

        public static int sceneCountInBuildSettings => Math.Max(1, SceneNames.Count);

        public static int sceneCount => 1;

        public static Scene GetActiveScene()
        {
            int i = EngineHost.ActiveSceneIndex;
            return new Scene { buildIndex = i, name = i < SceneNames.Count ? SceneNames[i] : "Scene" + i };
        }

        public static void LoadScene(int sceneBuildIndex) => EngineHost.RequestScene(sceneBuildIndex);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => EngineHost.RequestScene(sceneBuildIndex);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            int i = SceneNames.IndexOf(sceneName);
            if (i < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            EngineHost.RequestScene(i);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex);
            return new AsyncOperation();
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation();
        }
    }
}
