// Stand-in for the Unity engine (UnityEngine): the player loop that the engine runs and the
// scripts rely on - scenes, the objects of the scene, messages found by name, frames, coroutines,
// 2D triggers, destroys and cloning. Plain own code; nothing is drawn. The example program drives
// it: it registers scenes (SceneManager.Register), makes prefabs (Engine.Prefab) and runs frames
// (Engine.Frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object target, double at)> pendingDestroys = new List<(Object, double)>();
        private static readonly HashSet<Object> beingDestroyed = new HashSet<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static Dictionary<long, (Collider2D a, Collider2D b)> contacts = new Dictionary<long, (Collider2D, Collider2D)>();
        private static List<MonoBehaviour> loadedBehaviours;
        private static List<GameObject> sceneObjects;
        private static int frame;

        internal static bool InFrame { get; private set; }

        /// <summary>Makes an object outside the scene: it and its children never run, only their clones do.</summary>
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            prefab.isPrefab = true;
            HierarchyChanged();
            return prefab;
        }

        /// <summary>The scene's root objects in the order they were made.</summary>
        public static IEnumerable<GameObject> SceneRoots() => SceneObjects().Where(g => g.transform.parent == null);

        internal static void Register(GameObject gameObject)
        {
            objects.Add(gameObject);
            HierarchyChanged();
        }

        /// <summary>Objects made, destroyed or moved: the list of the scene's objects is made anew.</summary>
        internal static void HierarchyChanged() => sceneObjects = null;

        internal static bool InScene(GameObject gameObject)
        {
            Transform root = gameObject.transform;
            while (root.parent != null)
            {
                root = root.parent;
            }
            return !root.gameObject.isPrefab && !gameObject.destroyed;
        }

        internal static List<GameObject> SceneObjects() => sceneObjects ??= objects.Where(g => !g.destroyed && InScene(g)).ToList();

        internal static IEnumerable<GameObject> AllObjects() => objects.Where(g => !g.destroyed).ToList();

        internal static void Added(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                behaviours.Add(behaviour);
                if (loadedBehaviours != null)
                {
                    loadedBehaviours.Add(behaviour);
                }
                else if (InScene(behaviour.gameObject) && behaviour.gameObject.activeInHierarchy)
                {
                    Awaken(behaviour);
                }
            }
        }

        private static void Awaken(MonoBehaviour behaviour)
        {
            behaviour.awoken = true;
            Send(behaviour, "Awake");
            if (behaviour.isActiveAndEnabled && !behaviour.destroyed)
            {
                Send(behaviour, "OnEnable");
            }
        }

        #region messages

        private static MethodInfo FindMessage(Type type, string name, int parameters)
        {
            if (!messages.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                }
                messages[(type, name)] = method;
            }
            return method;
        }

        /// <summary>Calls a message the script declares, private ones too; an exception is logged, as the engine does.</summary>
        private static void Send(MonoBehaviour behaviour, string name, object argument = null)
        {
            MethodInfo method = FindMessage(behaviour.GetType(), name, argument == null ? 0 : 1);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, argument == null ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static bool Runs(MonoBehaviour behaviour) =>
            !behaviour.destroyed && behaviour.awoken && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        #endregion

        #region activity

        internal static List<(GameObject, bool)> ActiveStates(GameObject root) =>
            root.transform.SelfAndDescendants().Select(t => (t.gameObject, t.gameObject.activeInHierarchy)).ToList();

        internal static void ApplyActivityChanges(List<(GameObject, bool)> before)
        {
            if (loadedBehaviours != null)
            {
                return;
            }
            foreach ((GameObject gameObject, bool wasActive) in before)
            {
                bool isActive = gameObject.activeInHierarchy;
                if (wasActive == isActive || !InScene(gameObject))
                {
                    continue;
                }
                foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (isActive && !behaviour.awoken)
                    {
                        Awaken(behaviour);
                    }
                    else if (behaviour.awoken && behaviour.enabled)
                    {
                        Send(behaviour, isActive ? "OnEnable" : "OnDisable");
                        if (!isActive)
                        {
                            StopCoroutines(behaviour);
                        }
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour component)
        {
            if (component is MonoBehaviour behaviour && behaviour.awoken && behaviour.gameObject.activeInHierarchy && loadedBehaviours == null)
            {
                Send(behaviour, behaviour.enabled ? "OnEnable" : "OnDisable");
            }
        }

        #endregion

        #region frames

        /// <summary>
        /// One frame: Start for new scripts, FixedUpdate, 2D triggers, Update, coroutines,
        /// LateUpdate, the camera's OnPostRender, destroys, then a scene load asked for.
        /// </summary>
        public static void Frame(float seconds = 1f / 60f)
        {
            InFrame = true;
            frame++;
            Time.Advance(seconds);
            StartPending();
            // FixedUpdate is sent exactly once on each call, whatever the seconds passed in. Unity
            // instead runs it zero, one or several times per frame, as its fixed timestep
            // requires.
            SendToStarted("FixedUpdate");
            Physics2D.Step(DetectContacts());
            SendToStarted("Update");
            RunCoroutines();
            SendToStarted("LateUpdate");
            Camera camera = Camera.main;
            if (camera != null)
            {
                foreach (MonoBehaviour behaviour in camera.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (Runs(behaviour) && behaviour.started)
                    {
                        Send(behaviour, "OnPostRender");
                    }
                }
            }
            foreach (var pending in pendingDestroys.ToList())
            {
                if (pending.at <= Time.time)
                {
                    pendingDestroys.Remove(pending);
                    DestroyNow(pending.target);
                }
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
            Input.EndFrame();
            InFrame = false;
            SceneManager.LoadPending();
        }

        /// <summary>Start for the components made since the last frame; the example calls it before input.</summary>
        public static void StartPending()
        {
            foreach (MonoBehaviour behaviour in behaviours.ToList())
            {
                if (Runs(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
        }

        private static void SendToStarted(string message)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToList())
            {
                if (Runs(behaviour) && behaviour.started)
                {
                    Send(behaviour, message);
                }
            }
        }

        #endregion

        #region coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            var coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => c.owner == owner))
            {
                coroutine.done = true;
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutine.done)
                {
                    continue;
                }
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutine.done = true;
                    continue;
                }
                bool waiting = coroutine.yieldedFrame == frame
                    || (coroutine.waitingFor != null && !coroutine.waitingFor.done)
                    || (coroutine.realtime ? Time.unscaledTime : Time.time) < coroutine.resumeAt;
                if (!waiting)
                {
                    Step(coroutine);
                }
            }
        }

        private static void Step(Coroutine coroutine)
        {
            while (!coroutine.done)
            {
                if (coroutine.stack.Count == 0)
                {
                    coroutine.done = true;
                    return;
                }
                IEnumerator routine = coroutine.stack.Peek();
                try
                {
                    if (!routine.MoveNext())
                    {
                        coroutine.stack.Pop();
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    coroutine.done = true;
                    return;
                }
                coroutine.yieldedFrame = frame;
                coroutine.waitingFor = null;
                coroutine.realtime = false;
                coroutine.resumeAt = 0;
                switch (routine.Current)
                {
                    case WaitForSeconds wait:
                        coroutine.resumeAt = Time.time + wait.seconds;
                        return;
                    case WaitForSecondsRealtime wait:
                        coroutine.realtime = true;
                        coroutine.resumeAt = Time.unscaledTime + wait.seconds;
                        return;
                    case IEnumerator nested:
                        coroutine.stack.Push(nested);
                        continue;
                    case Coroutine other:
                        coroutine.waitingFor = other;
                        return;
                    // Any other yielded value, such as WaitForFixedUpdate or WaitForEndOfFrame,
                    // only waits for the coroutine pass after the next Update here. Unity resumes
                    // those instructions at their own points in the frame.
                    default:
                        return;
                }
            }
        }

        #endregion

        #region triggers

        /// <summary>
        /// Pairs of enabled colliders on active objects that overlap where one is a trigger, and
        /// whether each pair is new (Enter), lasting (Stay) or over (Exit).
        /// </summary>
        private static List<(Collider2D a, Collider2D b, string message)> DetectContacts()
        {
            var colliders = SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled)
                .Select(c => (collider: c, bounds: c.bounds)).OrderBy(c => c.bounds.min.x).ToList();
            var current = new Dictionary<long, (Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                var (a, boundsA) = colliders[i];
                for (int j = i + 1; j < colliders.Count && colliders[j].bounds.min.x <= boundsA.max.x; j++)
                {
                    var (b, boundsB) = colliders[j];
                    // No Rigidbody2D is asked for here, so two overlapping colliders without one
                    // still trigger. Unity sends trigger messages only when at least one of the
                    // pair has a Rigidbody2D.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && boundsA.Intersects(boundsB) && a.Overlaps(b))
                    {
                        long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                        current[key] = (a, b);
                    }
                }
            }
            var result = new List<(Collider2D, Collider2D, string)>();
            foreach (var pair in current)
            {
                result.Add((pair.Value.Item1, pair.Value.Item2, contacts.ContainsKey(pair.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D"));
            }
            foreach (var pair in contacts.Where(p => !current.ContainsKey(p.Key)))
            {
                result.Add((pair.Value.a, pair.Value.b, "OnTriggerExit2D"));
            }
            contacts = current;
            return result;
        }

        internal static void SendTrigger(Collider2D receiver, Collider2D other, string message)
        {
            if (receiver.destroyed || other.destroyed || !receiver.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in receiver.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (behaviour.awoken && !behaviour.destroyed)
                {
                    Send(behaviour, message, other);
                }
            }
        }

        #endregion

        #region destroy

        internal static void DestroyLater(Object target, float delay)
        {
            if (target != null)
            {
                pendingDestroys.Add((target, Time.time + delay));
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (target == null || !beingDestroyed.Add(target))
            {
                return;
            }
            if (target is GameObject gameObject)
            {
                var all = gameObject.transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
                bool inScene = InScene(gameObject);
                foreach (GameObject g in all.Where(g => inScene && g.activeInHierarchy))
                {
                    foreach (MonoBehaviour behaviour in g.components.OfType<MonoBehaviour>().Where(b => b.awoken && b.enabled).ToList())
                    {
                        Send(behaviour, "OnDisable");
                    }
                }
                foreach (GameObject g in all)
                {
                    foreach (MonoBehaviour behaviour in g.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList())
                    {
                        Send(behaviour, "OnDestroy");
                    }
                }
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                foreach (GameObject g in all)
                {
                    g.components.ForEach(c => c.destroyed = true);
                    g.destroyed = true;
                }
                HierarchyChanged();
            }
            else if (target is Component component && !(component is Transform))
            {
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                {
                    if (behaviour.isActiveAndEnabled)
                    {
                        Send(behaviour, "OnDisable");
                    }
                    Send(behaviour, "OnDestroy");
                }
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else
            {
                // Unity refuses to destroy a Transform and logs an error instead. Here a Transform
                // falls to this branch and is only marked destroyed.
                target.destroyed = true;
            }
            beingDestroyed.Remove(target);
        }

        #endregion

        #region scenes

        /// <summary>Replaces the scene: the old objects are destroyed, then the new scene is built and woken.</summary>
        internal static void Load(Action build)
        {
            foreach (GameObject root in objects.Where(g => !g.destroyed && g.transform.parent == null).ToList())
            {
                DestroyNow(root);
            }
            objects.Clear();
            HierarchyChanged();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            contacts.Clear();
            loadedBehaviours = new List<MonoBehaviour>();
            List<MonoBehaviour> loaded;
            try
            {
                build();
            }
            finally
            {
                loaded = loadedBehaviours;
                loadedBehaviours = null;
            }
            foreach (MonoBehaviour behaviour in loaded)
            {
                FillEmptyLists(behaviour);
            }
            foreach (MonoBehaviour behaviour in loaded)
            {
                if (!behaviour.destroyed && !behaviour.awoken && InScene(behaviour.gameObject) && behaviour.gameObject.activeInHierarchy)
                {
                    Awaken(behaviour);
                }
            }
        }

        /// <summary>A loaded scene leaves the scripts' public lists and arrays empty rather than null.</summary>
        private static void FillEmptyLists(MonoBehaviour behaviour)
        {
            // Only public fields are filled, and only arrays and List<> fields. Unity's serializer
            // also fills private fields marked SerializeField and gives null fields of
            // serializable classes new instances.
            foreach (FieldInfo field in behaviour.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.GetValue(behaviour) != null)
                {
                    continue;
                }
                if (field.FieldType.IsArray)
                {
                    field.SetValue(behaviour, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                }
                else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    field.SetValue(behaviour, Activator.CreateInstance(field.FieldType));
                }
            }
        }

        #endregion

        #region cloning

        /// <summary>
        /// Clones the whole hierarchy: new objects and components (made with their constructors),
        /// public fields copied, references into the hierarchy pointed at the clones.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            GameObject root = CloneObject(source, parent, map, made);
            root.name = source.name + "(Clone)";
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            foreach (GameObject clone in made)
            {
                foreach (MonoBehaviour behaviour in clone.components.OfType<MonoBehaviour>())
                {
                    behaviours.Add(behaviour);
                    loadedBehaviours?.Add(behaviour);
                }
            }
            if (loadedBehaviours == null && InScene(root))
            {
                foreach (GameObject clone in made.Where(c => c.activeInHierarchy))
                {
                    foreach (MonoBehaviour behaviour in clone.components.OfType<MonoBehaviour>().ToList())
                    {
                        if (!behaviour.awoken && !behaviour.destroyed)
                        {
                            Awaken(behaviour);
                        }
                    }
                }
            }
            return (T)map[original];
        }

        private static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.SetActiveSilently(source.activeSelf);
            made.Add(clone);
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rect)
            {
                ((RectTransform)clone.transform).sizeDelta = rect.sizeDelta;
            }
            if (parent != null)
            {
                clone.transform.AttachSilently(parent);
            }
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.Attach(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneObject(child.gameObject, clone.transform, map, made);
            }
            return clone;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // For the game's own scripts, private fields are skipped even when marked
                    // SerializeField. Unity's Instantiate copies those serialized private fields
                    // too.
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute)) || (!engineType && !field.IsPublic))
                    {
                        continue;
                    }
                    field.SetValue(to, Remap(field.GetValue(from), map));
                }
            }
            if (from is Behaviour behaviour)
            {
                ((Behaviour)to).enabledState = behaviour.enabledState;
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object clone) ? clone : o;
                case Events.UnityEventBase unityEvent:
                    // The clone gets a new, empty event with no listeners. Unity's Instantiate
                    // copies the persistent listeners set up on the original.
                    return Activator.CreateInstance(unityEvent.GetType(), true);
                case Array array:
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        copy.SetValue(Remap(array.GetValue(i), map), i);
                    }
                    return copy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(Remap(item, map));
                    }
                    return newList;
                default:
                    // Any other reference, such as a serializable class instance or a dictionary,
                    // ends up shared between the original and the clone. Unity deep-copies
                    // serializable classes and does not copy dictionaries, so a clone would keep
                    // its own initializer value.
                    return value;
            }
        }

        #endregion
    }
}
