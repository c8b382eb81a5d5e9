// Stand-in for UnityEngine.SceneManagement: a scene is built again by the builder that the host
// registers for its build index, in place of Unity's scene files.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        private static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        private static int activeIndex = -1;
        private static int? pending;

        /// <summary>The host's part: what builds the scene of that index.</summary>
        public static void RegisterBuilder(int buildIndex, Action build) => builders[buildIndex] = build;

        public static Scene GetActiveScene() => new Scene { buildIndex = activeIndex };

        /// <summary>As in Unity, the load happens at the next frame.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (!builders.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError($"Scene with build index {sceneBuildIndex} couldn't be loaded");
                return;
            }
            pending = sceneBuildIndex;
        }

        /// <summary>Destroys every object that DontDestroyOnLoad didn't keep, then builds the scene and wakes it.</summary>
        internal static void LoadPending()
        {
            if (pending == null) return;
            int index = pending.Value;
            pending = null;
            foreach (var root in Engine.roots.ToList().Where(r => !r.keptOnLoad))
                Engine.DestroyNow(root);
            activeIndex = index;
            Engine.loading = true;
            try { builders[index](); }
            finally { Engine.loading = false; }
            Engine.ActivateAll();
        }
    }
}
