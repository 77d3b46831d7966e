// Stand-in for the Unity engine (UnityEngine), not Unity itself: the objects, components and
// messages that the game's scripts use, with a fixed 60 frames a second loop and scene loading.
// The host (host/) builds the scenes and drives the frames through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Host")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, == is not overloaded here, so a destroyed object does not compare equal to
    /// null and a null test on it still sees it.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Only GameObjects can be copied, and the copy keeps the original's name, where Unity also
        /// clones components and adds (Clone) to the name.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return Engine.Copy((GameObject)original);
        }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.Live().SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
        }

        /// <summary>Destroys the object at once, where Unity waits for the end of the frame.</summary>
        public static void Destroy(Object target)
        {
            Engine.Destroy((GameObject)target);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((target as Component)?.gameObject ?? (GameObject)target).transform.root.gameObject.keep = true;
        }

        internal Object Clone()
        {
            return (Object)MemberwiseClone();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool active = true, keep, prefab;
        internal List<Component> components = new List<Component>();
        public Transform transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = (Transform)AddComponent(types.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform));
            foreach (Type type in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(type);
            Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Only sets the flag; Unity also sends OnEnable or OnDisable, and Awake on first
        /// activation.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            // Awake runs here even on an inactive object, where Unity waits until it is active;
            // OnEnable is never sent.
            if (!Engine.building && !prefab)
                Engine.Awake(component);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Matches the plain name only; Unity also takes a path with slashes.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.Live().FirstOrDefault(g => g.name == name);
        }

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            return Engine.Live().FirstOrDefault(g => g.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken, started;

        public Transform transform { get { return gameObject.transform; } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: changing it sends no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Returns nothing, unlike Unity, which returns a Coroutine handle that can be stopped.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Step(new Engine.Routine { owner = this, body = routine });
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Step(new Engine.Routine { owner = this, body = Later(methodName, time) });
        }

        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Send(this, methodName);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    /// <summary>Position and scale through the parent chain; rotation is kept as plain angles.</summary>
    public class Transform : Component
    {
        Transform parentTr;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public Transform root { get { return parentTr == null ? this : parentTr.root; } }
        internal Vector3 lossyScale { get { return parentTr == null ? localScale : Vector3.Scale(parentTr.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return parentTr == null ? localPosition : parentTr.position + Vector3.Scale(parentTr.lossyScale, localPosition); }
            set
            {
                Vector3 scale = parentTr == null ? Vector3.one : parentTr.lossyScale;
                Vector3 offset = parentTr == null ? value : value - parentTr.position;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }

        public Transform parent
        {
            get { return parentTr; }
            set { SetParent(value); }
        }

        public void SetParent(Transform value)
        {
            Vector3 world = position;
            parentTr?.children.Remove(this);
            parentTr = value;
            parentTr?.children.Add(this);
            position = world;
        }

        /// <summary>
        /// Direct children only; Unity's FindChild also follows a path such as a/b.
        /// </summary>
        public Transform FindChild(string name)
        {
            return children.FirstOrDefault(c => c.gameObject.name == name);
        }

        /// <summary>
        /// Moves in world space, ignoring rotation, where Unity's default moves along the object's
        /// own axes.
        /// </summary>
        public void Translate(float x, float y, float z)
        {
            position += new Vector3(x, y, z);
        }
    }

    public class RectTransform : Transform { }

    /// <summary>The player loop: objects, messages, coroutines and scene loading.</summary>
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float until;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        static List<Routine> routines = new List<Routine>();
        static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static bool building;
        internal static string nextLevel;

        /// <summary>Set by the host: builds the named scene's objects.</summary>
        public static Action<string> BuildScene;
        public static List<string> Errors = new List<string>();

        internal static IEnumerable<GameObject> Live()
        {
            return objects.Where(g => g.activeInHierarchy).ToList();
        }

        public static IEnumerable<GameObject> Roots()
        {
            return objects.Where(g => g.transform.parent == null).ToList();
        }

        public static void RegisterPrefab(string path, GameObject prefab)
        {
            foreach (Transform t in Tree(prefab.transform))
            {
                t.gameObject.prefab = true;
                objects.Remove(t.gameObject);
            }
            prefabs[path] = prefab;
        }

        internal static GameObject Prefab(string path)
        {
            return prefabs.TryGetValue(path, out GameObject prefab) ? prefab : null;
        }

        public static IEnumerable<Transform> Tree(Transform t)
        {
            return new[] { t }.Concat(t.children.SelectMany(Tree));
        }

        /// <summary>Calls a message by name, private ones too; an exception is logged and play goes on.</summary>
        public static void Send(Component target, string message, params object[] args)
        {
            MethodInfo method = null;
            for (Type type = target.GetType(); method == null && type != null; type = type.BaseType)
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args.Select(a => a.GetType()).ToArray(), null);
            try
            {
                // A Start that returns IEnumerator is only called and its body never runs, where
                // Unity runs it as a coroutine.
                method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException.ToString());
                Debug.Log("Exception in " + target.GetType().Name + "." + message + ": " + e.InnerException);
            }
        }

        internal static void Awake(Component component)
        {
            if (component is MonoBehaviour && !component.awoken)
            {
                component.awoken = true;
                Send(component, "Awake");
            }
        }

        internal static void Step(Routine routine)
        {
            if (routine.owner.destroyed || Time.time < routine.until)
                return;
            routines.Remove(routine);
            Coroutine(routine);
        }

        static void Coroutine(Routine routine)
        {
            try
            {
                if (!routine.body.MoveNext())
                    return;
            }
            catch (Exception e)
            {
                Errors.Add(e.ToString());
                Debug.Log("Exception in coroutine: " + e);
                return;
            }
            // Every yield but WaitForSeconds resumes on the next frame, so a yielded WWW or
            // WaitForEndOfFrame is not waited for as Unity would.
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            routine.until = wait == null ? 0 : Time.time + wait.seconds;
            routines.Add(routine);
        }

        internal static GameObject Copy(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            foreach (Transform t in Tree(original.transform))
            {
                GameObject copy = (GameObject)t.gameObject.Clone();
                copy.prefab = copy.keep = false;
                copy.components = t.gameObject.components.Select(c => (Component)c.Clone()).ToList();
                map[t.gameObject] = copy;
                for (int i = 0; i < copy.components.Count; i++)
                    map[t.gameObject.components[i]] = copy.components[i];
            }
            foreach (Object copy in map.Values.ToList())
            {
                for (Type type = copy.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(copy) is Object value && map.ContainsKey(value))
                            field.SetValue(copy, map[value]);
                if (copy is Transform tr)
                    tr.children = tr.children.Select(c => (Transform)map[c]).ToList();
            }
            GameObject root = (GameObject)map[original];
            root.transform.parent = null;
            List<GameObject> copies = map.Values.OfType<GameObject>().ToList();
            objects.AddRange(copies);
            foreach (Component component in copies.SelectMany(g => g.components).ToList())
                Awake(component);
            return root;
        }

        public static void Destroy(GameObject target)
        {
            foreach (Transform t in Tree(target.transform).ToList())
            {
                objects.Remove(t.gameObject);
                t.gameObject.destroyed = true;
                foreach (Component component in t.gameObject.components)
                {
                    component.destroyed = true;
                    if (component is MonoBehaviour)
                        Send(component, "OnDestroy");
                }
            }
            routines.RemoveAll(r => r.owner.destroyed);
        }

        /// <summary>One frame: Start for new scripts, Update, coroutines, then a pending scene load.</summary>
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            List<MonoBehaviour> scripts = Live().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(s => s.enabled).ToList();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            foreach (MonoBehaviour script in scripts.Where(s => !s.destroyed && s.gameObject.activeInHierarchy))
                Send(script, "Update");
            foreach (Routine routine in routines.ToList())
                Step(routine);
            Input.pressed.Clear();
            if (nextLevel != null)
                LoadNow();
        }

        static void LoadNow()
        {
            string level = nextLevel;
            nextLevel = null;
            foreach (GameObject root in Roots().Where(g => !g.keep))
                Destroy(root);
            Application.loadedLevelName = level;
            int first = objects.Count;
            building = true;
            try
            {
                BuildScene(level);
            }
            finally
            {
                building = false;
            }
            foreach (Component component in objects.Skip(first).ToList().SelectMany(g => g.components).ToList())
                Awake(component);
        }

        /// <summary>Sends a message to every live script, as the player does for OnApplicationPause.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour script in Live().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
                Send(script, message, args);
        }

        /// <summary>Destroys every object, so that each script's OnDestroy runs, and clears time and input.</summary>
        public static void Quit()
        {
            foreach (GameObject root in Roots())
                Destroy(root);
            routines.Clear();
            nextLevel = null;
            Time.time = 0;
            Time.timeScale = 1;
            Input.pressed.Clear();
        }
    }
}
