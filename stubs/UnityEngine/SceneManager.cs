// Stand-in for the Unity engine's SceneManager: a load asked for is done at the end of the frame through EngineHost's registered scenes.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string sceneName;

        internal Scene(string name) => sceneName = name;

        public string name => sceneName ?? "";
        public bool IsValid() => !string.IsNullOrEmpty(sceneName);
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName);

        public static Scene GetActiveScene() => new Scene(EngineHost.activeScene);
    }
}
