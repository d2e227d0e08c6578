// Stand-in for the Unity engine (namespaces UnityEngine and UnityEngine.UI), which can't run here. It
// is not rebuilt: it holds only what the game's scripts and the example host call, kept in memory.
// Nothing is drawn; a scene is its list of objects, and the host calls Start and Update.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        /// <summary>The loaded scene's objects, in the order they were made.</summary>
        public static readonly List<GameObject> scene = new List<GameObject>();

        readonly List<Component> components = new List<Component>();
        public string name;
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Calls the method, public or not, on each of the object's MonoBehaviours that has it. As in
        /// Unity, an exception it throws is logged and the run goes on.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var script in components.OfType<MonoBehaviour>().ToList())
            {
                var method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method == null) continue;
                received = true;
                try
                {
                    method.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
                }
                catch (Exception e)
                {
                    Debug.Log(e.InnerException ?? e);
                }
            }
            if (!received) Debug.Log("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) => scene.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public AudioSource audio => GetComponent<AudioSource>();

        /// <summary>Runs the routine through at once: there are no frames here to spread it over.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext()) { }
        }
    }

    public class AudioSource : Behaviour { public bool isPlaying; }
    public class ParticleSystem : Component { public bool enableEmission; }
    public class Sprite { }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        /// <summary>The key held in this frame; the host sets it.</summary>
        public static KeyCode heldKey;
        public static bool GetKey(KeyCode key) => key == heldKey;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> prefs = new Dictionary<string, int>();
        public static int GetInt(string key) => prefs.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
    }

    public static class Time { public static float timeScale = 1; }
    public static class AudioListener { public static bool pause; }
    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

    public static class Application
    {
        /// <summary>The scenes in the build, in build order; the host sets them.</summary>
        public static string[] levels = { };
        public static string loadedLevelName;
        /// <summary>The level asked for since the last load: the last one asked for is loaded.</summary>
        public static string levelToLoad;
        public static bool quitRequested;

        public static int loadedLevel => Array.IndexOf(levels, loadedLevelName);
        public static void LoadLevel(string name) => levelToLoad = name;
        public static void LoadLevel(int index) => levelToLoad = levels[index];

        /// <summary>
        /// Called by the host between frames: drops the scene's objects and makes the level asked for
        /// the loaded one. Returns its name, or null when none was asked for.
        /// </summary>
        public static string FinishLoad()
        {
            if (levelToLoad == null) return null;
            GameObject.scene.Clear();
            loadedLevelName = levelToLoad;
            levelToLoad = null;
            return loadedLevelName;
        }

        /// <summary>There is no store here, so the address is printed.</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        /// <summary>Ends the game's run: the host stops reading actions.</summary>
        public static void Quit() => quitRequested = true;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text; }
    public class Button : Behaviour { public bool interactable = true; }
}
