// Stand-in for UnityEngine.SceneManagement: loads the scenes the start registered with Engine.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.QueueLoad(sceneName, mode);
    }
}
