// Stands in for Unity's scene management (UnityEngine.SceneManagement). The game only imports the namespace;
// the one scene is the set of live objects the host built.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static int sceneCount => 1;
    }
}
