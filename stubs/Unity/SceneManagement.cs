// Stand-in for the Unity engine (namespace UnityEngine.SceneManagement): scene loads that take
// effect at the end of the frame. The host lists the scenes in the build and builds each scene's
// objects on sceneLoaded, as the editor's scene files would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// The scenes that can be loaded; null lets any name load.
        /// </summary>
        public static ICollection<string> scenesInBuild;
        public static event Action<Scene> sceneLoaded;
        private static Scene activeScene;
        private static string pendingScene;

        public static Scene GetActiveScene() => activeScene;

        /// <summary>
        /// Loads the scene at the end of this frame; a scene not in the build is an error and
        /// the current scene stays.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (scenesInBuild != null && !scenesInBuild.Contains(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingScene = sceneName;
        }

        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad, then makes the pending scene the
        /// active one.
        /// </summary>
        internal static void ApplyPendingLoad()
        {
            if (pendingScene == null) return;
            foreach (GameObject gameObject in Engine.objects.Where(o => !o.kept).ToList()) Object.Destroy(gameObject);
            activeScene = new Scene { name = pendingScene };
            pendingScene = null;
            sceneLoaded?.Invoke(activeScene);
        }

        internal static void Reset()
        {
            activeScene = default;
            pendingScene = null;
        }
    }
}
