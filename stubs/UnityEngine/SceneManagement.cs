// Stand-in for Unity's scene loading (UnityEngine.SceneManagement): a load happens at the end of the
// frame, and the host builds the scene's objects when sceneLoaded is raised.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene _active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.LoadScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return _active;
        }

        internal static void _loaded(string name)
        {
            _active = new Scene { name = name };
            Console.WriteLine("scene: " + name);
            if (sceneLoaded != null)
            {
                sceneLoaded(_active, LoadSceneMode.Single);
            }
        }
    }
}
