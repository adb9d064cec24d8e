// Stand-in for the Unity engine: scenes, scene loading and events.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;

        public GameObject[] GetRootGameObjects() => SceneManager.objects.Where(g => !g.transform.parent).ToArray();
    }

    public static class SceneManager
    {
        internal static List<GameObject> objects = new List<GameObject>();
        static Scene activeScene;
        static string pending;

        /// <summary>
        /// Raised when a scene has loaded, so the host builds what it knows of that scene.
        /// </summary>
        public static event Events.UnityAction<Scene> sceneLoaded;

        public static Scene GetActiveScene() => activeScene;

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }

        /// <summary>
        /// The old scene's objects and their coroutines go, then the new one is active.
        /// </summary>
        internal static void LoadPending()
        {
            if (pending != null)
            {
                objects.Clear();
                Coroutines.Clear();
                Physics.Clear();
                activeScene = new Scene { name = pending };
                pending = null;
                sceneLoaded?.Invoke(activeScene);
            }
        }

        /// <summary>
        /// The components of type T on active objects, in scene order.
        /// </summary>
        internal static List<T> Components<T>() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToList();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0>
    {
        UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}
