// Stand-in for the game engine: the player loop that the host program drives — scenes, frames,
// messages found by reflection, coroutines, cloning and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal const int DontDestroyScene = -1;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<int> loadedScenes = new List<int>();
        internal static int? buildingScene;

        static readonly Dictionary<int, Action> SceneBuilders = new Dictionary<int, Action>();
        static readonly List<(AsyncOperation operation, int index, bool load)> SceneOperations = new List<(AsyncOperation, int, bool)>();
        static readonly List<(Object target, float time)> DestroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();
        static int _frame;

        // ---- For the host: what the engine's player and scene loader do ----

        /// <summary>Registers the build action that creates a scene's content for its build index.</summary>
        public static void RegisterScene(int buildIndex, Action build) => SceneBuilders[buildIndex] = build;

        public static void SetMouse(Vector3 position, bool down = false, bool up = false)
        {
            Input.mousePosition = position;
            Input.down = down;
            Input.up = up;
        }

        /// <summary>Sets a serialized field by name, as the scene loader does before Awake.</summary>
        public static void SetField(object target, string field, object value)
        {
            var info = Hierarchy(target.GetType())
                .Select(t => t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .First(f => f != null);
            info.SetValue(target, info.FieldType.IsEnum ? Enum.ToObject(info.FieldType, value) : value);
        }

        public static void SendPause(bool paused) => Broadcast("OnApplicationPause", paused);

        /// <summary>
        /// OnApplicationQuit, then the posts still in flight get a few seconds, every object is
        /// destroyed and PlayerPrefs are saved.
        /// </summary>
        public static void SendQuit()
        {
            Broadcast("OnApplicationQuit");
            Task.WaitAll(WWW.InFlight.ToArray(), TimeSpan.FromSeconds(5));
            WWW.InFlight.Clear();
            Reset();
            PlayerPrefs.Save();
        }

        /// <summary>Runs one frame: scene loads, Start, Update, coroutines, then destruction.</summary>
        public static void Frame(float deltaTime)
        {
            _frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;

            var operations = SceneOperations.ToList();
            SceneOperations.Clear();
            foreach (var (_, index, load) in operations)
            {
                if (load)
                    BuildScene(index);
                else
                    UnloadScene(index);
            }

            foreach (var behaviour in LiveBehaviours().Where(b => b.awoken && !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }

            foreach (var (operation, _, _) in operations)
                operation.Complete();

            // Only Update is sent each frame here; this stub never calls FixedUpdate or
            // LateUpdate, which Unity calls on physics steps and after all Updates.
            foreach (var behaviour in LiveBehaviours().Where(b => b.started))
                Send(behaviour, "Update");

            foreach (var coroutine in coroutines.ToList())
            {
                if (coroutine.done || coroutine.frame == _frame)
                    continue;
                if (coroutine.owner == null || !coroutine.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(coroutine);
                else if (coroutine.wait == null || coroutine.wait())
                    Step(coroutine);
            }

            foreach (var entry in DestroyQueue.Where(d => d.time <= Time.time).ToList())
            {
                DestroyQueue.Remove(entry);
                DestroyNow(entry.target);
            }

            Input.down = Input.up = false;
        }

        /// <summary>Unloads everything and starts the clock again, as a new launch would.</summary>
        public static void Reset()
        {
            foreach (var gameObject in objects.Where(o => o.transform.parent == null).ToList())
                DestroyNow(gameObject);
            objects.Clear();
            coroutines.Clear();
            loadedScenes.Clear();
            SceneOperations.Clear();
            DestroyQueue.Clear();
            Time.time = 0;
            SetMouse(Vector3.zero);
        }

        // ---- Scenes ----

        internal static int SceneForNewObject() => buildingScene ?? loadedScenes.DefaultIfEmpty(DontDestroyScene).First();

        internal static AsyncOperation QueueSceneOperation(int index, bool load)
        {
            var operation = new AsyncOperation();
            SceneOperations.Add((operation, index, load));
            return operation;
        }

        static void BuildScene(int index)
        {
            loadedScenes.Add(index);
            buildingScene = index;
            try
            {
                SceneBuilders[index]();
            }
            finally
            {
                buildingScene = null;
            }
            foreach (var root in SceneRoots(index))
            {
                if (root.activeInHierarchy)
                    Activate(root);
            }
        }

        static List<GameObject> SceneRoots(int index) => objects.Where(o => o.scene == index && o.transform.parent == null).ToList();

        static void UnloadScene(int index)
        {
            loadedScenes.Remove(index);
            foreach (var root in SceneRoots(index))
                DestroyNow(root);
        }

        // ---- Messages and activation ----

        static IEnumerable<Type> Hierarchy(Type type)
        {
            for (; type != null; type = type.BaseType)
                yield return type;
        }

        /// <summary>Calls the most derived method of that name, public or not, as the engine's messages do.</summary>
        internal static void Send(Component component, string message, params object[] args)
        {
            var type = component.GetType();
            if (!Messages.TryGetValue((type, message), out var method))
            {
                method = Hierarchy(type)
                    .Select(t => t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .FirstOrDefault(m => m != null && m.GetParameters().Length == args.Length);
                Messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(component, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError($"{message} on {component.name}: {e.InnerException}");
            }
        }

        static IEnumerable<Behaviour> LiveBehaviours() =>
            objects.ToList().Where(o => !o.destroyed && o.activeInHierarchy)
                .SelectMany(o => o.components.ToList()).OfType<Behaviour>()
                .Where(b => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy);

        static void Broadcast(string message, params object[] args)
        {
            foreach (var behaviour in LiveBehaviours().Where(b => b.awoken))
                Send(behaviour, message, args);
        }

        static IEnumerable<GameObject> Tree(GameObject root) =>
            new[] { root }.Concat(root.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        internal static void Wake(Component component)
        {
            if (!component.awoken)
            {
                component.awoken = true;
                Send(component, "Awake");
            }
            if (component is Behaviour behaviour && behaviour.enabled && !component.destroyed && component.gameObject.activeInHierarchy)
                SetEnabledCalled(behaviour, true);
        }

        internal static void SetEnabledCalled(Behaviour behaviour, bool value)
        {
            if (behaviour.enabledCalled == value)
                return;
            behaviour.enabledCalled = value;
            Send(behaviour, value ? "OnEnable" : "OnDisable");
        }

        internal static void Activate(GameObject root)
        {
            foreach (var gameObject in Tree(root))
            {
                foreach (var component in gameObject.components.ToList())
                {
                    if (gameObject.activeInHierarchy && !component.destroyed)
                        Wake(component);
                }
            }
        }

        internal static void Deactivate(GameObject root)
        {
            foreach (var behaviour in Tree(root).SelectMany(o => o.components).OfType<Behaviour>())
                SetEnabledCalled(behaviour, false);
            coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
        }

        // ---- Destruction ----

        internal static void Destroy(Object target, float delay)
        {
            if (target is object)
                DestroyQueue.Add((target, Time.time + delay));
        }

        static void DestroyNow(Object target)
        {
            if (target == null)
                return;
            if (target is GameObject gameObject)
            {
                foreach (var child in gameObject.transform.children.ToList())
                    DestroyNow(child.gameObject);
                foreach (var component in gameObject.components.ToList())
                    DestroyNow(component);
                gameObject.transform.SetParent(null);
                objects.Remove(gameObject);
            }
            else if (target is Component component)
            {
                if (component is Behaviour behaviour)
                    SetEnabledCalled(behaviour, false);
                if (component.awoken)
                    Send(component, "OnDestroy");
                coroutines.RemoveAll(c => c.owner == component);
                if (!(component is Transform))
                    component.gameObject.components.Remove(component);
            }
            target.destroyed = true;
        }

        // ---- Coroutines ----

        internal static void Step(Coroutine coroutine)
        {
            coroutine.frame = _frame;
            coroutine.wait = null;
            while (coroutine.stack.Count > 0)
            {
                var routine = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError($"Coroutine on {coroutine.owner.name}: {e}");
                    break;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                switch (routine.Current)
                {
                    case IEnumerator nested:
                        coroutine.stack.Push(nested);
                        continue;
                    case WaitForSeconds wait:
                        float until = Time.time + wait.seconds;
                        coroutine.wait = () => Time.time >= until;
                        return;
                    case Coroutine other:
                        coroutine.wait = () => other.done;
                        return;
                    case AsyncOperation operation:
                        coroutine.wait = () => operation.isDone;
                        return;
                    case WWW www:
                        coroutine.wait = () => www.isDone;
                        return;
                    // Any other yielded value, null included, resumes on the next frame; in Unity,
                    // WaitUntil, WaitWhile and other CustomYieldInstruction objects hold the
                    // coroutine until their condition is met, and WaitForEndOfFrame resumes later
                    // in the same frame.
                    default:
                        return;
                }
            }
            coroutine.done = true;
            coroutines.Remove(coroutine);
        }

        // ---- Instantiate ----

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                CopyFields((Component)pair.Key, (Component)pair.Value, map);
            clone.transform.SetParent(parent);
            if (clone.activeInHierarchy)
                Activate(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            clone.tag = source.tag;
            if (!source.activeSelf)
                clone.SetActive(false);
            clone.transform.position = source.transform.position;
            clone.transform.localScale = source.transform.localScale;
            clone.transform.eulerAngles = source.transform.eulerAngles;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (var component in source.components.Where(c => !(c is Transform)))
                map[component] = clone.Attach((Component)Activator.CreateInstance(component.GetType(), true));
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(clone.transform);
            return clone;
        }

        /// <summary>
        /// Copies the serialized fields (public or [SerializeField]; all state of the engine's own
        /// components), re-pointing references into the original at the clone.
        /// </summary>
        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            if (source is Behaviour behaviour)
                ((Behaviour)target).enabledValue = behaviour.enabledValue;
            foreach (var type in Hierarchy(source.GetType()).TakeWhile(t => t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)))
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || !(engineType || field.IsPublic || field.IsDefined(typeof(SerializeField))))
                        continue;
                    // Values other than engine objects, materials and object arrays are assigned
                    // as they are, so a list or a serializable class instance ends up shared by
                    // the original and the clone; Unity's Instantiate copies serialized data,
                    // giving the clone its own copy.
                    object value = field.GetValue(source);
                    if (value is Object reference && map.TryGetValue(reference, out var mapped))
                        value = mapped;
                    else if (value is Material material)
                        value = new Material { color = material.color };
                    else if (value is Object[] array)
                    {
                        var copy = (Object[])array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            copy[i] = copy[i] != null && map.TryGetValue(copy[i], out var element) ? element : copy[i];
                        value = copy;
                    }
                    field.SetValue(target, value);
                }
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> wait;
        internal bool done;
        internal int frame;
    }
}
