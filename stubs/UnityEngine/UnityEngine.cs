// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement), not Unity itself:
// only the members that the plugin's scripts call, plus Engine, the host's hooks that run frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name;

        /// <summary>
        /// Casts to GameObject, so passing a component throws here; Unity accepts a component and
        /// keeps its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }

        // as in Unity, a destroyed object equals null
        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (ReferenceEquals(a, null) || a.destroyed) && (ReferenceEquals(b, null) || b.destroyed);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
    }

    public class Transform : Component
    {
        public Transform parent;
        public void SetParent(Transform parent) { this.parent = parent; }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // runs a script's Awake, Start, Update or OnDestroy, when it has one
        internal void Message(string method)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null)
            {
                m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public readonly Transform transform = new Transform();
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get; private set; } = true;

        public GameObject()
        {
            transform.gameObject = this;
            all.Add(this);
        }

        /// <summary>
        /// Only flips the flag; Unity also calls OnEnable or OnDisable on the object's scripts.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            // Awake runs here even on an inactive object; Unity calls it only once the object is
            // active.
            if (component is MonoBehaviour)
            {
                ((MonoBehaviour)component).Message("Awake");
            }
            return component;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal void Destroy()
        {
            all.Remove(this);
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>())
            {
                script.Message("OnDestroy");
            }
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
        }
    }

    // the host's part: what Unity's player loop does, for the example and the tests
    public static class Engine
    {
        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                foreach (MonoBehaviour script in Scripts().Where(s => !s.started))
                {
                    script.started = true;
                    script.Message("Start");
                }
                foreach (MonoBehaviour script in Scripts())
                {
                    script.Message("Update");
                }
            }
        }

        static IEnumerable<MonoBehaviour> Scripts()
        {
            foreach (MonoBehaviour script in GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
            {
                if (!script.destroyed) yield return script;
            }
        }

        // destroys the scene's objects; all of them, the kept ones too, when the app ends
        public static void DestroyObjects(bool keptToo)
        {
            foreach (GameObject go in GameObject.all.Where(g => keptToo || !g.kept).ToList())
            {
                go.Destroy();
            }
        }
    }

    public enum RuntimePlatform { Android }

    public static class Application
    {
        // the stand-in plays the device
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
        /// <summary>
        /// Only prints and the program goes on, unlike a built Unity player, which shuts down.
        /// </summary>
        public static void Quit() { Console.WriteLine("Application.Quit"); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class PlayerPrefs
    {
        // kept as JSON in this file, relative to the working directory
        public static string path = "PlayerPrefs.json";
        static Dictionary<string, int> prefs;

        static Dictionary<string, int> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(path)) : new Dictionary<string, int>();
                }
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Prefs.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { Prefs[key] = value; }
        public static void Save() { File.WriteAllText(path, JsonConvert.SerializeObject(Prefs)); }
        public static void DeleteAll() { prefs = new Dictionary<string, int>(); }
    }

    public class AndroidJavaObject
    {
        readonly Type javaClass;

        // finds the device stand-in by its Java class name
        public AndroidJavaObject(string className)
        {
            javaClass = typeof(AndroidJavaObject).Assembly.GetType(className, true);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            javaClass.GetMethod(methodName).Invoke(null, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

        // the Java side calls the proxy's method of that name
        public virtual object Invoke(string methodName, object[] args)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // as Unity does, the objects not kept with DontDestroyOnLoad go with the old scene
        public static void LoadScene(string sceneName)
        {
            Console.WriteLine("SceneManager.LoadScene: " + sceneName);
            // Destroys the old objects at once and loads nothing; Unity completes the load in the
            // next frame and builds the new scene's objects.
            Engine.DestroyObjects(false);
        }
    }
}
