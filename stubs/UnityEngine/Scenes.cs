// Stand-in for the Unity engine's scene loading (UnityEngine.SceneManagement): a scene is what the
// host registered for its name, built when it loads; unloading destroys what it built.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;

        public bool IsValid()
        {
            return name != null;
        }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.sceneOperations.Add(() =>
            {
                if (mode == LoadSceneMode.Single)
                    foreach (string loaded in Engine.loadedScenes.ToArray()) Engine.UnloadScene(loaded);
                Engine.LoadScene(sceneName, mode);
                op.isDone = true;
            });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.sceneOperations.Add(() =>
            {
                Engine.UnloadScene(sceneName);
                op.isDone = true;
            });
            return op;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone;
    }

    public static partial class Engine
    {
        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static readonly List<Action> sceneOperations = new List<Action>();
        internal static readonly List<string> loadedScenes = new List<string>();
        internal static readonly Scene DontDestroyScene = new Scene { name = "DontDestroyOnLoad" };
        private static Scene? loadingScene;

        /// <summary>Registers what a scene holds: LoadSceneAsync(name) runs build, as the scene file would.</summary>
        public static void RegisterScene(string name, Action build)
        {
            sceneBuilders[name] = build;
        }

        /// <summary>Names of the scenes loaded now.</summary>
        public static IList<string> LoadedScenes
        {
            get { return loadedScenes.AsReadOnly(); }
        }

        internal static Scene CurrentScene()
        {
            if (loadingScene.HasValue) return loadingScene.Value;
            return new Scene { name = loadedScenes.Count > 0 ? loadedScenes[0] : null };
        }

        private static void ResetScenes()
        {
            sceneBuilders.Clear();
            sceneOperations.Clear();
            loadedScenes.Clear();
            loadingScene = null;
        }

        internal static void LoadScene(string name, LoadSceneMode mode)
        {
            Action build;
            if (!sceneBuilders.TryGetValue(name, out build))
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been registered");
            loadedScenes.Add(name);
            // Time since level load counts from the last load that replaced the scenes.
            if (mode == LoadSceneMode.Single) Time.levelLoadTime = Time.time;
            loadingScene = new Scene { name = name };
            try
            {
                build();
            }
            finally
            {
                loadingScene = null;
            }
        }

        internal static void UnloadScene(string name)
        {
            if (!loadedScenes.Remove(name)) return;
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && go.scene.name == name) DestroyNow(go);
        }

        private static void ProcessSceneOperations()
        {
            while (sceneOperations.Count > 0)
            {
                Action op = sceneOperations[0];
                sceneOperations.RemoveAt(0);
                op();
            }
        }
    }
}
