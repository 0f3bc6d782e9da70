// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are built by code that the
// program running the frames registers by name. Plain own code; not the engine's.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public class AsyncOperation { }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static Scene active;
        private static string pending;

        /// <summary>What a scene holds: the code that makes its objects.</summary>
        public static void Register(string name, Action build) => scenes[name] = build;

        public static Scene GetActiveScene() => active;

        /// <summary>At once between frames; at the end of the frame when asked during one.</summary>
        public static void LoadScene(string name)
        {
            if (Engine.InFrame)
            {
                LoadSceneAsync(name);
            }
            else
            {
                Load(name);
            }
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static AsyncOperation LoadSceneAsync(string name)
        {
            pending = name;
            return new AsyncOperation();
        }

        internal static void LoadPending()
        {
            if (pending != null)
            {
                string name = pending;
                pending = null;
                Load(name);
            }
        }

        private static void Load(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                throw new ArgumentException("No scene named " + name);
            }
            active = new Scene { name = name };
            Engine.Load(build);
        }
    }
}
