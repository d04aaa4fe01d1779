// Stand-in for the engine's SceneManager: the load happens at the end of the current frame,
// through EngineLoop and the builder the host registered for the name.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => EngineLoop.RequestScene(sceneName);
    }
}
