// Stand-in for the Unity engine, not Unity itself: objects, components, transforms, the frame loop, Resources,
// Application, Debug and JsonUtility, with only what the game's scripts, example/ and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original)
        {
            var copia = original.Copiar();
            copia.name = original.name + "(Clone)";
            return copia;
        }

        public static void Destroy(Object obj) => Engine.destroys.Add(obj);

        /// <summary>
        /// A component passed here throws on the cast in this stub, unlike Unity, which applies
        /// DontDestroyOnLoad to the component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    }

    public class GameObject : Object
    {
        // Every live object: those of the scene and the registered prefabs (asset).
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool asset, kept;
        public readonly Transform transform;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            all.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var componente = new T { gameObject = this };
            components.Add(componente);
            return componente;
        }

        public static GameObject Find(string name) => InScene().FirstOrDefault(g => g.name == name);

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => InScene().Where(g => g.tag == tag).ToArray();

        internal static IEnumerable<GameObject> InScene() => all.Where(g => !g.asset && g.activeInHierarchy).ToList();

        internal GameObject Copiar()
        {
            var copia = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copia.transform.localPosition = transform.localPosition;
            copia.transform.localRotation = transform.localRotation;
            foreach (var c in components)
            {
                var k = c.Clone();
                k.gameObject = copia;
                copia.components.Add(k);
            }
            foreach (var hijo in transform.children)
            {
                hijo.gameObject.Copiar().transform.Attach(copia.transform);
            }
            return copia;
        }

        internal void ForTree(Action<GameObject> accion)
        {
            accion(this);
            foreach (var hijo in transform.children.ToList())
            {
                hijo.gameObject.ForTree(accion);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<IEnumerator> coroutines = new List<IEnumerator>();
        internal List<(double when, string method)> invokes = new List<(double, string)>();
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => invokes.Add((Engine.time + time, methodName));

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                coroutines.Add(routine);
            }
        }

        public void StopAllCoroutines() => coroutines.Clear();

        internal bool Running => enabled && gameObject.activeInHierarchy;

        internal void Call(string method, params object[] args) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);

        internal override Component Clone()
        {
            var copia = (MonoBehaviour)base.Clone();
            copia.coroutines = new List<IEnumerator>();
            copia.invokes = new List<(double, string)>();
            copia.awoken = copia.started = false;
            return copia;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localPosition;
        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        // Como Unity, normaliza lo que recibe: un cuaternion nulo queda en identity.
        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value.Normalized() : Quaternion.Inverse(parent.rotation) * value.Normalized();
        }

        public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 localEulerAngles { set => localRotation = Quaternion.Euler(value.x, value.y, value.z); }

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);

        public void SetParent(Transform p)
        {
            var pos = position;
            var rot = rotation;
            Attach(p);
            position = pos;
            rotation = rot;
        }

        internal void Attach(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }
    }

    // The frame loop: the host's side, not Unity's API.
    public static class Engine
    {
        internal static double time;
        internal static readonly List<Object> destroys = new List<Object>();

        public static void Reset()
        {
            GameObject.all.Clear();
            destroys.Clear();
            SceneManager.pending = null;
            time = 0;
        }

        internal static IEnumerable<T> Active<T>() => GameObject.InScene().SelectMany(g => g.components.OfType<T>()).ToList();

        public static void Frame()
        {
            time += Time.deltaTime;
            var lista = Active<MonoBehaviour>();
            // Awake waits for the next Frame here, unlike Unity, which calls it as the object is
            // loaded or instantiated, before Instantiate returns.
            foreach (var m in lista.Where(m => !m.awoken))
            {
                m.awoken = true;
                m.Call("Awake");
            }
            foreach (var m in lista.Where(m => m.Running && !m.started))
            {
                m.started = true;
                m.Call("Start");
            }
            foreach (var m in lista.Where(m => m.Running && m.started))
            {
                m.Call("Update");
            }
            foreach (var m in lista.Where(m => m.gameObject.activeInHierarchy))
            {
                foreach (var c in m.coroutines.ToList().Where(c => !c.MoveNext()))
                {
                    m.coroutines.Remove(c);
                }
                foreach (var i in m.invokes.Where(i => i.when <= time + 1e-4).ToList())
                {
                    m.invokes.Remove(i);
                    m.Call(i.method);
                }
            }
            // FixedUpdate runs here once a frame, after Update, coroutines and Invoke calls,
            // unlike Unity, which runs it on its own fixed step ahead of Update.
            foreach (var m in lista.Where(m => m.Running && m.started))
            {
                m.Call("FixedUpdate");
            }
            foreach (var controlador in Active<CharacterController>())
            {
                controlador.Triggers();
            }
            foreach (var o in destroys)
            {
                if (o is GameObject g)
                {
                    g.transform.Attach(null);
                    g.ForTree(x => GameObject.all.Remove(x));
                }
                else
                {
                    ((Component)o).gameObject.components.Remove((Component)o);
                }
            }
            destroys.Clear();
            if (SceneManager.pending != null)
            {
                var escena = SceneManager.pending;
                SceneManager.pending = null;
                GameObject.all.RemoveAll(g => !g.asset && !Raiz(g).kept);
                SceneManager.scenes[escena]();
            }
            Input.keysDown.Clear();
            Input.touches = new Touch[0];
        }

        static GameObject Raiz(GameObject g) => g.transform.parent == null ? g : Raiz(g.transform.parent.gameObject);
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // For the host: an asset made in code, as Unity's asset files are not written.
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
            (asset as GameObject)?.ForTree(g => g.asset = true);
        }

        public static Object Load(string path)
        {
            if (assets.TryGetValue(path, out var asset))
            {
                return asset;
            }
            var carpeta = Path.Combine(AppContext.BaseDirectory, "Resources");
            var archivo = Directory.Exists(carpeta) ? Directory.GetFiles(carpeta, path + ".*").FirstOrDefault() : null;
            return archivo == null ? null : new TextAsset { name = path, text = File.ReadAllText(archivo) };
        }

        /// <summary>
        /// The type argument is ignored in this stub: every GameObject, prefabs included, is
        /// returned, unlike Unity, which returns only objects of the given type.
        /// </summary>
        public static Object[] FindObjectsOfTypeAll(Type type) => GameObject.all.ToArray();
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                var ruta = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Preguntas");
                Directory.CreateDirectory(ruta);
                return ruta;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions opciones = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), opciones);

        public static T FromJson<T>(string json)
        {
            try
            {
                return JsonSerializer.Deserialize<T>(json, opciones);
            }
            catch (JsonException e)
            {
                throw new ArgumentException(e.Message, e);
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts 0.02 seconds in this stub, unlike Unity, where deltaTime is the
        /// measured duration of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public static class Screen
    {
        /// <summary>
        /// The width is fixed at 1080 pixels in this stub, unlike Unity, which gives the real width
        /// of the screen or window.
        /// </summary>
        public static int width => 1080;
    }

    public static class Input
    {
        // What the host feeds for the next frame.
        public static Touch[] touches = new Touch[0];
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Space, LeftArrow, RightArrow }

    public static class Random
    {
        static System.Random generador = new System.Random();
        public static void InitState(int seed) => generador = new System.Random(seed);
        public static int Range(int min, int max) => generador.Next(min, max);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pending;

        // For the host: how the scene of that name is built.
        public static void Register(string sceneName, Action build) => scenes[sceneName] = build;

        public static void LoadScene(string sceneName) => pending = sceneName;
    }
}
