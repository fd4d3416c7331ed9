// Stand-in for the engine's player loop: the life cycle (serialized fields filled, Awake, OnEnable,
// Start, Update, OnDisable, OnDestroy), coroutines and their yield instructions, Destroy deferred to
// the end of the frame, prefabs made by builder functions, and scene loading (UnityEngine.SceneManagement).
// Engine is the host's handle on it: it registers prefabs and scenes and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float _seconds) => seconds = _seconds; }
    public class WaitForSecondsRealtime : YieldInstruction { internal readonly float seconds; public WaitForSecondsRealtime(float _time) => seconds = _time; }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, at_end_of_frame;
        internal int wait_frame;
        internal float resume_time = float.MinValue, resume_real = float.MinValue;
        internal Coroutine wait_for;
    }

    public static class Engine
    {
        /// <summary>Seconds of game time each frame stands for.</summary>
        public static float fixed_delta = 1f / 60f;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroy_queue = new List<Object>();
        private static readonly Dictionary<string, Action> scene_builders = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static List<GameObject> built_objects = new List<GameObject>();
        private static List<Component> built_components = new List<Component>();
        private static int building;
        private static string pending_scene;
        internal static Scene active_scene = new Scene("Boot");

        #region Host API
        /// <summary>Registers the builder of a scene that SceneManager.LoadScene can load.</summary>
        public static void addScene(string _name, Action _builder) => scene_builders[_name] = _builder;

        /// <summary>
        /// Makes a prefab: the builder runs once for the template (which never wakes) and again for
        /// each Instantiate, so each copy is built, filled and wired by it.
        /// </summary>
        public static T prefab<T>(Func<T> _builder) where T : Object
        {
            // Because each copy reruns the builder, changes made to the template after it is built
            // are not carried into copies, whereas Unity's Instantiate clones the template's
            // current state.
            building++;
            var before = (built_objects, built_components);
            (built_objects, built_components) = (new List<GameObject>(), new List<Component>());
            T template;
            try { template = _builder(); }
            finally
            {
                built_objects.ForEach(_g => _g.is_asset = true);
                objects.RemoveAll(_g => _g.is_asset);
                behaviours.RemoveAll(_b => _b.gameObject.is_asset);
                (built_objects, built_components) = before;
                building--;
            }
            rootOf(template).prefab_builder = () => rootOf(_builder());
            return template;
        }

        /// <summary>Runs a builder with the life cycle held back until its fields are set.</summary>
        public static T build<T>(Func<T> _builder)
        {
            building++;
            T result;
            try { result = _builder(); }
            finally { building--; }
            // Components added inside a builder get Awake and OnEnable only once the outermost
            // build returns, where Unity's AddComponent calls Awake at once.
            if (building == 0) wake();
            return result;
        }

        public static void build(Action _builder) => build<object>(() => { _builder(); return null; });

        /// <summary>Runs one frame: Start, Update, coroutines, end of frame, destroys, scene load.</summary>
        public static void frame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = fixed_delta;
            Time.deltaTime = fixed_delta * Time.timeScale;
            Time.unscaledTime += fixed_delta;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour b in behaviours.ToList())
                if (!b.started && b.enable_sent && !b.destroyed && !queued(b) && !queued(b.gameObject))
                {
                    b.started = true;
                    send(b, "Start");
                }
            // Only Start and Update are sent each frame; FixedUpdate and LateUpdate, which Unity
            // also calls, never run here.
            foreach (MonoBehaviour b in behaviours.ToList())
                if (b.started && b.enable_sent && !b.destroyed) send(b, "Update");

            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && !c.at_end_of_frame && ready(c)) advance(c);
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.at_end_of_frame) advance(c);
            coroutines.RemoveAll(_c => _c.done);

            flushDestroyed();
            if (pending_scene != null) loadPendingScene();
        }

        public static void frames(int _count) { for (int i = 0; i < _count; i++) frame(); }

        /// <summary>Runs frames until the given seconds of game time have passed.</summary>
        public static void wait(float _seconds) => frames(Math.Max(1, (int)Math.Ceiling(_seconds / fixed_delta - 1e-4)));

        /// <summary>Every live object of the scene and the kept ones, prefabs left out.</summary>
        public static IEnumerable<GameObject> scene_objects() => objects.Where(_g => !_g.destroyed).ToList();

        /// <summary>Drops every object, coroutine, prefab and scene, and resets time.</summary>
        public static void reset()
        {
            objects.ForEach(_g => { _g.destroyed = true; _g.components.ForEach(_c => _c.destroyed = true); });
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); destroy_queue.Clear(); scene_builders.Clear(); SceneManager.clear();
            built_objects = new List<GameObject>(); built_components = new List<Component>();
            building = 0; pending_scene = null; active_scene = new Scene("Boot");
            Time.frameCount = 0; Time.time = Time.unscaledTime = 0; Time.timeScale = 1;
        }
        #endregion

        #region Objects and life cycle
        internal static void created(GameObject _go)
        {
            objects.Add(_go);
            built_objects.Add(_go);
        }

        internal static void attach(GameObject _go, Component _c)
        {
            _c.gameObject = _go;
            _go.components.Add(_c);
        }

        internal static void added(Component _c)
        {
            fillSerializedDefaults(_c);
            if (_c is MonoBehaviour m) behaviours.Add(m);
            built_components.Add(_c);
            if (building == 0) wake();
        }

        /// <summary>Wakes what was built: active objects get Awake and OnEnable, in creation order.</summary>
        private static void wake()
        {
            var (gos, comps) = (built_objects, built_components);
            (built_objects, built_components) = (new List<GameObject>(), new List<Component>());
            gos.ForEach(sync);
            foreach (Component c in comps)
                if (!c.destroyed && c.gameObject.live_active && !c.awoken) wakeComponent(c);
        }

        /// <summary>Brings an object and its children in line with their active state.</summary>
        internal static void sync(GameObject _go)
        {
            if (building > 0 || _go.is_asset || _go.destroyed) return;
            bool now = _go.activeInHierarchy;
            if (now && !_go.live_active)
            {
                _go.live_active = true;
                foreach (Component c in _go.components.ToList())
                {
                    if (!_go.activeInHierarchy) break;
                    if (!c.destroyed) wakeComponent(c);
                }
            }
            else if (!now && _go.live_active)
            {
                _go.live_active = false;
                foreach (Component c in _go.components.ToList()) sleepComponent(c);
            }
            foreach (Transform child in _go.transform.children.ToList()) sync(child.gameObject);
        }

        private static void wakeComponent(Component _c)
        {
            if (!_c.awoken)
            {
                _c.awoken = true;
                send(_c, "Awake");
            }
            if (_c is Behaviour b && b.enabled && !b.enable_sent && _c.gameObject.live_active && !_c.destroyed)
            {
                b.enable_sent = true;
                send(b, "OnEnable");
            }
        }

        private static void sleepComponent(Component _c)
        {
            if (_c is Behaviour b && b.enable_sent)
            {
                b.enable_sent = false;
                send(b, "OnDisable");
            }
            if (_c is MonoBehaviour m) stopAllCoroutines(m);
        }

        internal static void enabledChanged(Behaviour _b)
        {
            if (!_b.gameObject.live_active || !_b.awoken || _b.destroyed) return;
            if (_b.enabled) wakeComponent(_b);
            else if (_b.enable_sent)
            {
                _b.enable_sent = false;
                send(_b, "OnDisable");
            }
        }

        /// <summary>Calls a message method (Awake, Start, ...) the way the engine does, logging what it throws.</summary>
        internal static void send(Component _c, string _message)
        {
            MethodInfo method = messageOf(_c.GetType(), _message);
            if (method == null) return;
            try { method.Invoke(_c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        private static MethodInfo messageOf(Type _type, string _message)
        {
            if (messages.TryGetValue((_type, _message), out MethodInfo found)) return found;
            for (Type t = _type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(_message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            return messages[(_type, _message)] = found;
        }

        /// <summary>Serialized fields the engine never leaves null: events, lists, strings and serializable classes.</summary>
        internal static void fillSerializedDefaults(object _target)
        {
            for (Type t = _target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly || f.GetValue(_target) != null) continue;
                    // A serializable class gets only what its constructor sets, so its own string
                    // or list fields left null stay null, while Unity's serializer would fill them
                    // too.
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(_target, "");
                    else if (ft.IsArray) f.SetValue(_target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (typeof(UnityEventBase).IsAssignableFrom(ft) || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                             || (ft.IsClass && ft.IsSerializable && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null))
                        f.SetValue(_target, Activator.CreateInstance(ft));
                }
        }

        internal static T instantiate<T>(T _original, Transform _parent) where T : Object
        {
            if (_original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject root = rootOf(_original);
            if (root.prefab_builder == null) throw new ArgumentException($"'{root.name}' is not a prefab: no builder is registered for it.");
            GameObject copy = build(() =>
            {
                GameObject made = root.prefab_builder();
                made.name = root.name + "(Clone)";
                if (_parent != null) made.transform.SetParent(_parent, false);
                return made;
            });
            if (_original is GameObject) return copy as T;
            Component component = _original as Component;
            int index = Array.IndexOf(root.GetComponents<Component>().Where(_c => _c.GetType() == component.GetType()).ToArray(), component);
            return copy.GetComponents<Component>().Where(_c => _c.GetType() == component.GetType()).ElementAt(Math.Max(0, index)) as T;
        }

        private static GameObject rootOf(Object _o) => _o as GameObject ?? (_o as Component)?.gameObject
            ?? throw new ArgumentException($"{_o} is neither a GameObject nor a Component.");

        internal static void destroy(Object _o)
        {
            if (_o is null || _o.destroyed || queued(_o)) return;
            destroy_queue.Add(_o);
        }

        private static bool queued(Object _o) => destroy_queue.Any(_q => ReferenceEquals(_q, _o));

        private static void flushDestroyed()
        {
            while (destroy_queue.Count > 0)
            {
                Object o = destroy_queue[0];
                destroy_queue.RemoveAt(0);
                destroyNow(o);
            }
        }

        private static void destroyNow(Object _o)
        {
            if (_o.destroyed) return;
            if (_o is GameObject go)
            {
                List<GameObject> tree = go.transform.subtree().ToList();
                foreach (GameObject g in tree)
                    if (g.live_active)
                    {
                        g.live_active = false;
                        g.components.ToList().ForEach(sleepComponent);
                    }
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToList())
                        if (c.awoken && !c.destroyed) send(c, "OnDestroy");
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    g.components.ForEach(_c => _c.destroyed = true);
                }
                go.transform.SetParent(null, false);
                objects.RemoveAll(_g => _g.destroyed);
                behaviours.RemoveAll(_b => _b.destroyed);
            }
            else if (_o is Component c)
            {
                // Destroying a Transform is silently ignored here; Unity logs an error for it.
                if (c is Transform) return;
                sleepComponent(c);
                if (c.awoken) send(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.RemoveAll(_x => ReferenceEquals(_x, c));
                behaviours.RemoveAll(_b => ReferenceEquals(_b, c));
            }
            else _o.destroyed = true;
        }
        #endregion

        #region Coroutines
        internal static Coroutine startCoroutine(MonoBehaviour _owner, IEnumerator _routine)
        {
            if (_routine == null) throw new NullReferenceException("routine is null");
            if (!_owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{_owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = _owner };
            c.stack.Push(_routine);
            coroutines.Add(c);
            advance(c);
            return c;
        }

        internal static void stopCoroutine(Coroutine _c)
        {
            if (_c == null) return;
            _c.done = true;
            _c.stack.Clear();
        }

        internal static void stopAllCoroutines(MonoBehaviour _owner) => coroutines.Where(_c => _c.owner == (object)_owner).ToList().ForEach(stopCoroutine);

        private static bool ready(Coroutine _c) =>
            _c.wait_frame < Time.frameCount && Time.time >= _c.resume_time && Time.unscaledTime >= _c.resume_real && (_c.wait_for == null || _c.wait_for.done);

        /// <summary>Steps the coroutine until it yields something to wait for; nested enumerators run at once.</summary>
        private static void advance(Coroutine _c)
        {
            _c.at_end_of_frame = false;
            _c.resume_time = _c.resume_real = float.MinValue;
            _c.wait_for = null;
            while (!_c.done)
            {
                if (_c.stack.Count == 0) { _c.done = true; return; }
                IEnumerator top = _c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    stopCoroutine(_c);
                    return;
                }
                if (_c.done) return;
                if (!moved) { _c.stack.Pop(); continue; }
                _c.wait_frame = Time.frameCount;
                switch (top.Current)
                {
                    case IEnumerator nested: _c.stack.Push(nested); continue;
                    case Coroutine other: _c.wait_for = other; return;
                    case WaitForSeconds w: _c.resume_time = Time.time + w.seconds; return;
                    case WaitForSecondsRealtime r: _c.resume_real = Time.unscaledTime + r.seconds; return;
                    case WaitForEndOfFrame _: _c.at_end_of_frame = true; return;
                    default: return;
                }
            }
        }
        #endregion

        #region Scenes
        internal static void requestScene(string _name)
        {
            if (!scene_builders.ContainsKey(_name))
            {
                Debug.LogError($"Scene '{_name}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pending_scene = _name;
        }

        private static void loadPendingScene()
        {
            string name = pending_scene;
            pending_scene = null;
            foreach (GameObject go in objects.Where(_g => _g.transform.parent == null && !_g.transform.root.gameObject.kept).ToList()) destroyNow(go);
            Scene previous = active_scene;
            active_scene = new Scene(name);
            build(scene_builders[name]);
            SceneManager.raiseActiveSceneChanged(previous, active_scene);
        }
        #endregion
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; }
        internal Scene(string _name) => name = _name;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, Scene> activeSceneChanged;
        public static Scene GetActiveScene() => Engine.active_scene;
        public static void LoadScene(string _scene_name) => Engine.requestScene(_scene_name);
        /// <summary>
        /// The mode is ignored: an additive load still replaces the scene as a single load would,
        /// unlike Unity.
        /// </summary>
        public static void LoadScene(string _scene_name, LoadSceneMode _mode) => Engine.requestScene(_scene_name);
        internal static void raiseActiveSceneChanged(Scene _from, Scene _to)
        {
            foreach (UnityAction<Scene, Scene> handler in activeSceneChanged?.GetInvocationList() ?? new Delegate[0])
                try { handler(_from, _to); }
                catch (Exception e) { Debug.LogException(e); }
        }
        internal static void clear() => activeSceneChanged = null;
    }
}
