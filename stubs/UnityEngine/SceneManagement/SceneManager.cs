// Stand-in for Unity's SceneManager: a load keeps what DontDestroyOnLoad kept, removes the rest
// and builds the scene again through the host at the end of the frame; an unknown scene is
// logged as Unity does and nothing loads.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.RequestSceneLoad(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.Scenes.Count)
            {
                Debug.LogError("Cannot load scene: Invalid scene index " + sceneBuildIndex + ".");
                return;
            }
            Engine.RequestSceneLoad(Engine.Scenes[sceneBuildIndex]);
        }
    }
}
