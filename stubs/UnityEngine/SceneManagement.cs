// Stand-in for the Unity engine: scenes are not files here; the host registers one builder a
// build index, and loading a scene destroys what DontDestroyOnLoad does not keep and runs it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static Scene active = new Scene { buildIndex = -1, name = "" };

        public static void RegisterScene(int buildIndex, Action builder) => builders[buildIndex] = builder;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => LoadScene(int.Parse(sceneName));
        /// <summary>As in Unity, a load asked for during a frame is done at the end of that frame.</summary>
        public static void LoadScene(int buildIndex)
        {
            if (Engine.inFrame) { Engine.pendingScene = buildIndex; return; }
            if (!builders.TryGetValue(buildIndex, out Action builder))
                throw new ArgumentException($"Scene with build index {buildIndex} is not registered");
            foreach (GameObject go in Engine.objects.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) Engine.DestroyNow(go);
            active = new Scene { buildIndex = buildIndex, name = "Scene" + buildIndex };
            builder();
        }
        internal static void Reset() { builders.Clear(); active = new Scene { buildIndex = -1, name = "" }; }
    }
}
