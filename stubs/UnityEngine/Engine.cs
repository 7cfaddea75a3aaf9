// Stand-in for the Unity player loop: the part of the engine that the host (example/ or a test)
// drives. It loads the scene through the host's builder, sends the messages Unity sends (Awake,
// OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, ...) by name whatever
// their access, runs coroutines, steps 2D bodies, clones objects and destroys them at frame end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool loading;
        private static bool sceneRequested;
        private static float fixedTime;

        // The host's builder for the game scene; it runs again on every SceneManager.LoadScene.
        public static Action SceneBuilder { get; set; }

        // Root objects of the loaded scene, including those kept by DontDestroyOnLoad.
        public static GameObject[] RootObjects
        {
            get { return roots.Where(go => !go.prefab).ToArray(); }
        }

        public static void LoadScene(Action builder)
        {
            SceneBuilder = builder;
            LoadSceneNow();
        }

        // A prefab stays out of the scene and gets no messages; its clones are scene objects.
        public static void MakePrefab(GameObject go)
        {
            go.prefab = true;
        }

        // Runs one frame of the given length, with fixed steps inside it.
        public static void Frame(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            Input.BeginFrame();
            RunStarts();
            fixedTime += deltaTime;
            // Every fixed step that fits in the frame runs, however long the frame is, whereas
            // Unity caps the catch-up at Time.maximumDeltaTime.
            while (fixedTime >= Time.fixedDeltaTime * 0.999f)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                foreach (Rigidbody2D body in LiveComponents<Rigidbody2D>())
                {
                    body.Step(Time.fixedDeltaTime);
                }
            }
            Time.deltaTime = deltaTime;
            RunStarts();
            Broadcast("Update");
            ResumeCoroutines(false);
            Broadcast("LateUpdate");
            FlushDestroys();
            ResumeCoroutines(true);
            FlushDestroys();
            Input.EndFrame();
            if (sceneRequested)
            {
                sceneRequested = false;
                LoadSceneNow();
            }
        }

        // Destroys every object, kept ones too, so a test can start from nothing.
        public static void Reset()
        {
            // What an OnDestroy creates (a singleton asked for again) goes in a later pass.
            for (int pass = 0; pass < 10 && roots.Count > 0; pass++)
            {
                foreach (GameObject go in roots.ToArray())
                {
                    DestroyNow(go);
                }
            }
            roots.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            sceneRequested = false;
            fixedTime = 0f;
            Time.Reset();
            Input.EndFrame();
            Random.InitState(0);
            AudioListener.volume = 1f;
            Application.platform = RuntimePlatform.Android;
        }

        internal static void RequestScene()
        {
            sceneRequested = true;
        }

        private static void LoadSceneNow()
        {
            foreach (GameObject go in roots.ToArray())
            {
                if (go.prefab)
                {
                    roots.Remove(go);
                }
                else if (!go.keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
            loading = true;
            try
            {
                SceneBuilder();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in roots.ToArray())
            {
                Activate(go);
            }
        }

        // Every object in the scene (prefabs left out), active or not.
        internal static IEnumerable<GameObject> SceneObjects()
        {
            return roots.Where(go => !go.prefab).ToArray().SelectMany(go => go.Descendants(true));
        }

        private static List<T> LiveComponents<T>()
        {
            return SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().ToList();
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour behaviour in LiveComponents<MonoBehaviour>())
            {
                if (behaviour.live && !behaviour.started && !behaviour.destroyed)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in LiveComponents<MonoBehaviour>())
            {
                if (behaviour.live && behaviour.started && !behaviour.destroyed)
                {
                    Send(behaviour, message);
                }
            }
        }

        // Calls the named message on the behaviour if its class (or a base) declares it.
        internal static bool Send(MonoBehaviour behaviour, string message, object argument = null)
        {
            MethodInfo method = FindMessage(behaviour.GetType(), message);
            if (method == null)
            {
                return false;
            }
            try
            {
                object[] arguments = method.GetParameters().Length == 0 ? null : new[] { argument };
                if (method.Invoke(behaviour, arguments) is IEnumerator routine)
                {
                    StartCoroutine(behaviour, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            if (!messages.TryGetValue((type, message), out MethodInfo found))
            {
                for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                }
                messages[(type, message)] = found;
            }
            return found;
        }

        internal static void Added(Component component)
        {
            if (!loading && component is MonoBehaviour behaviour && component.gameObject.activeInHierarchy)
            {
                Wake(behaviour);
            }
        }

        private static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (!behaviour.destroyed && behaviour.enabled && !behaviour.live && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.live = true;
                Send(behaviour, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (loading)
            {
                return;
            }
            if (!wasActive && go.activeInHierarchy)
            {
                Activate(go);
            }
            else if (wasActive && !go.activeInHierarchy)
            {
                Deactivate(go);
            }
        }

        internal static void EnabledChanged(Behaviour component)
        {
            if (loading || !(component is MonoBehaviour behaviour) || !behaviour.awoken || !behaviour.gameObject.activeInHierarchy)
            {
                return;
            }
            if (behaviour.enabled && !behaviour.live)
            {
                behaviour.live = true;
                Send(behaviour, "OnEnable");
            }
            else if (!behaviour.enabled && behaviour.live)
            {
                behaviour.live = false;
                Send(behaviour, "OnDisable");
            }
        }

        internal static void ChildrenChanged(Transform parent)
        {
            if (loading || parent == null || !parent.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in parent.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (behaviour.live)
                {
                    Send(behaviour, "OnTransformChildrenChanged");
                }
            }
        }

        private static void Activate(GameObject go)
        {
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    return;
                }
                if (!behaviour.destroyed)
                {
                    Wake(behaviour);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (!child.destroyed && child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToArray())
            {
                StopCoroutines(behaviour);
                if (behaviour.live)
                {
                    behaviour.live = false;
                    Send(behaviour, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj != null && !pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        private static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour behaviour)
                {
                    if (behaviour.live)
                    {
                        behaviour.live = false;
                        Send(behaviour, "OnDisable");
                    }
                    TearDown(behaviour);
                }
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            else if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                TearDown(go);
                Transform parent = go.transform.parent;
                if (parent != null)
                {
                    parent.children.Remove(go.transform);
                    ChildrenChanged(parent);
                }
                roots.Remove(go);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void TearDown(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                TearDown(child.gameObject);
            }
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    TearDown(behaviour);
                }
                component.destroyed = true;
            }
            go.destroyed = true;
        }

        private static void TearDown(MonoBehaviour behaviour)
        {
            StopCoroutines(behaviour);
            if (behaviour.awoken)
            {
                Send(behaviour, "OnDestroy");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        private static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => c.owner == (object)owner).ToArray())
            {
                coroutine.done = true;
                coroutines.Remove(coroutine);
            }
        }

        private static void Step(Coroutine coroutine)
        {
            try
            {
                if (coroutine.routine.MoveNext())
                {
                    object wait = coroutine.routine.Current;
                    if (wait is IEnumerator nested)
                    {
                        wait = StartCoroutine(coroutine.owner, nested);
                    }
                    if (wait is WaitForSeconds seconds)
                    {
                        coroutine.resumeAt = Time.time + seconds.seconds;
                    }
                    coroutine.wait = wait;
                    coroutine.waitFrame = Time.frameCount;
                }
                else
                {
                    coroutine.done = true;
                }
            }
            catch (Exception e)
            {
                coroutine.done = true;
                Debug.LogException(e);
            }
            if (coroutine.done)
            {
                coroutines.Remove(coroutine);
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                bool ready = coroutine.wait is WaitForEndOfFrame
                    ? endOfFrame
                    : coroutine.wait is WaitForSeconds
                        ? !endOfFrame && Time.time >= coroutine.resumeAt
                        : coroutine.wait is Coroutine nested
                            ? nested.done
                            : !endOfFrame && coroutine.waitFrame < Time.frameCount;
                if (ready && !coroutine.done)
                {
                    Step(coroutine);
                }
            }
        }

        // Instantiate: clones the whole object with its components; references inside the clone
        // point into the clone, as Unity's serialization does.
        internal static Object Clone(Object original, Action<GameObject> place)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasLoading = loading;
            loading = true;
            GameObject copy = CopyTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                }
            }
            copy.name = source.name + "(Clone)";
            place?.Invoke(copy);
            loading = wasLoading;
            if (!loading && copy.activeInHierarchy)
            {
                Activate(copy);
            }
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            foreach (Component component in source.components)
            {
                map[component] = component is RectTransform ? copy.transform.ReplaceWithRect()
                    : component is Transform ? copy.transform : copy.AddComponentQuietly(component.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = engineType || ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly);
                    if (serialized && !field.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        field.SetValue(target, CopyValue(field.GetValue(source), map));
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    // A null field stays null in the clone, whereas for a field of a serializable
                    // class of its own Unity gives the clone a new instance, as its serializer
                    // keeps no null there.
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                    return arrayCopy;
                // Any generic list type is copied item by item here, whereas Unity's serializer
                // copies only arrays and List<T>.
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(CopyValue(item, map));
                    }
                    return listCopy;
            }
            Type type = value.GetType();
            if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, type, map);
                return copy;
            }
            // Any other value is returned as it is. A public field of a type Unity does not
            // serialize, such as a Dictionary, therefore ends up shared by the original and the
            // clone here. Unity instead leaves the clone with the value from its own initialiser.
            return value;
        }
    }
}
