// Stand-in for Unity's UnityEngine.SceneManagement. It is not Unity: scenes are registered with the
// Host by name and build index, with the code that builds them; a load happens at the end of the
// frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string p_sceneName)
        {
            return Host.QueueLoad(p_sceneName);
        }

        public static AsyncOperation LoadSceneAsync(int p_sceneBuildIndex)
        {
            return Host.QueueLoad(p_sceneBuildIndex);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Host.m_activeScene };
        }
    }
}
