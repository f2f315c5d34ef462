// Stand-in for UnityEngine.SceneManagement: scenes by name, each holding the root objects that
// were created in it or moved to it. The host makes scenes with CreateScene.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
        public bool isLoaded => IsValid();
        public bool IsValid() => name != null && SceneManager.Loaded.Contains(name);
        public GameObject[] GetRootGameObjects()
        {
            string scene = name;
            return Object.Live.OfType<GameObject>().Where(g => g && g.transform.parent == null && g.sceneName == scene).ToArray();
        }
    }

    public static class SceneManager
    {
        internal const string DontDestroyOnLoadScene = "DontDestroyOnLoad";
        internal static string ActiveSceneName = "SampleScene";
        internal static readonly HashSet<string> Loaded = new HashSet<string> { ActiveSceneName };

        public static Scene GetSceneByName(string name) => Loaded.Contains(name) ? new Scene(name) : default;
        public static Scene CreateScene(string sceneName) { Loaded.Add(sceneName); return new Scene(sceneName); }
        public static void MoveGameObjectToScene(GameObject go, Scene scene) => go.sceneName = scene.name;

        /// <summary>Unloads every loaded scene (destroying its objects, not those kept with DontDestroyOnLoad) and loads an empty one.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject g in Object.Live.OfType<GameObject>().Where(g => g && g.transform.parent == null && Loaded.Contains(g.sceneName)).ToList())
                Object.DestroyImmediate(g);
            Loaded.Clear();
            Loaded.Add(sceneName);
            ActiveSceneName = sceneName;
        }
    }
}
