// Stand-in for the Unity engine: scenes. The host registers a builder for each scene name (in
// build order); a load takes effect at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> _scenes = new List<KeyValuePair<string, Action>>();
        static Scene _active = new Scene { name = "", buildIndex = -1 };
        static int _pending = -1;
        static AsyncOperation _op;

        /// <summary>Host-only: adds a scene to the build list with the builder that makes what it holds.</summary>
        public static void AddScene(string name, Action build)
        {
            _scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static Scene GetActiveScene() { return _active; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            int index = _scenes.FindIndex(s => s.Key == sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            _pending = index;
            _op = new AsyncOperation();
            return _op;
        }

        /// <summary>Every root object not kept by DontDestroyOnLoad goes; then the new scene is built.</summary>
        internal static void EndOfFrame()
        {
            if (_pending < 0) return;
            int index = _pending;
            AsyncOperation op = _op;
            _pending = -1;
            foreach (GameObject root in Engine.RootObjects())
                if (!root._keep && !root._asset) Engine.DestroyNow(root);
            _active = new Scene { name = _scenes[index].Key, buildIndex = index };
            Engine.BeginBuild();
            try
            {
                _scenes[index].Value?.Invoke();
            }
            finally
            {
                Engine.EndBuild();
            }
            op.progress = 1;
            op.isDone = true;
        }

        internal static void Reset()
        {
            _scenes.Clear();
            _active = new Scene { name = "", buildIndex = -1 };
            _pending = -1;
        }
    }
}
