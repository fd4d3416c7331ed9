// Stand-in for the engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform, ScriptableObject, TextAsset), its attributes, and the
// plain services Debug, Time, Application and PlayerPrefs. Life cycle, coroutines, prefabs and
// scenes are run by Engine (stubs/Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string object_name = "";

        public virtual string name { get => object_name; set => object_name = value; }

        /// <summary>Destroyed objects compare equal to null, as in the engine.</summary>
        public static bool operator ==(Object _a, Object _b)
        {
            bool a_null = _a is null || _a.destroyed, b_null = _b is null || _b.destroyed;
            if (a_null || b_null) return a_null && b_null;
            return ReferenceEquals(_a, _b);
        }
        public static bool operator !=(Object _a, Object _b) => !(_a == _b);
        public static implicit operator bool(Object _o) => _o != null;
        public override bool Equals(object _o) => _o is Object o ? this == o : (_o is null && destroyed);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => $"{name} ({GetType().Name})";

        /// <summary>
        /// Only objects made by Engine.prefab, or components on such an object, can be copied: the
        /// stub reruns the prefab's builder and throws ArgumentException for anything else, where
        /// Unity clones any object as it stands.
        /// </summary>
        public static T Instantiate<T>(T _original) where T : Object => Engine.instantiate(_original, null);
        public static T Instantiate<T>(T _original, Transform _parent) where T : Object => Engine.instantiate(_original, _parent);
        public static void Destroy(Object _obj) => Engine.destroy(_obj);
        public static void DontDestroyOnLoad(Object _target)
        {
            GameObject go = _target as GameObject ?? (_target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active_self = true, live_active, kept, is_asset;
        internal Func<GameObject> prefab_builder;

        public Transform transform { get; private set; }
        /// <summary>
        /// Any string is accepted as a tag in this stub; Unity throws when the tag is not defined
        /// in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public GameObject gameObject => this;
        public bool activeSelf => active_self;
        public bool activeInHierarchy => !destroyed && active_self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object") { }

        public GameObject(string _name, params Type[] _components)
        {
            name = _name;
            bool rect = _components.Contains(typeof(RectTransform));
            transform = rect ? new RectTransform() : new Transform();
            Engine.attach(this, transform);
            Engine.created(this);
            foreach (Type t in _components.Where(_t => _t != typeof(RectTransform) && _t != typeof(Transform))) AddComponent(t);
        }

        public void SetActive(bool _value)
        {
            if (active_self == _value) return;
            active_self = _value;
            Engine.sync(this);
        }

        /// <summary>
        /// An undefined tag simply compares unequal here; Unity logs an error for it.
        /// </summary>
        public bool CompareTag(string _tag) => tag == _tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type _type)
        {
            foreach (RequireComponent req in _type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            Component c = (Component)Activator.CreateInstance(_type, true);
            Engine.attach(this, c);
            Engine.added(c);
            return c;
        }

        public Component GetComponent(Type _type) => components.FirstOrDefault(_c => !_c.destroyed && _type.IsInstanceOfType(_c));
        public T GetComponent<T>() => components.Where(_c => !_c.destroyed).OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.Where(_c => !_c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool _include_inactive = false) => GetComponentsInChildren<T>(_include_inactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool _include_inactive = false)
        {
            var found = new List<T>();
            foreach (GameObject go in transform.subtree())
                if (_include_inactive || go.activeInHierarchy) found.AddRange(go.GetComponents<T>());
            return found.ToArray();
        }

        /// <summary>
        /// An undefined tag gives null here with no error, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string _tag) => Engine.scene_objects().FirstOrDefault(_g => _g.tag == _tag && _g.activeInHierarchy);
    }

    public class Component : Object
    {
        internal bool awoken;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject?.name ?? base.name; set { if (gameObject != null) gameObject.name = value; else base.name = value; } }

        public Component GetComponent(Type _type) => gameObject.GetComponent(_type);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool _include_inactive = false) => gameObject.GetComponentInChildren<T>(_include_inactive);
        public T[] GetComponentsInChildren<T>(bool _include_inactive = false) => gameObject.GetComponentsInChildren<T>(_include_inactive);
        /// <summary>
        /// Inactive parents are searched too, where Unity's parameterless overload skips components
        /// on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        private bool is_enabled = true;
        internal bool enable_sent;

        public bool enabled
        {
            get => is_enabled;
            set
            {
                if (is_enabled == value) return;
                is_enabled = value;
                Engine.enabledChanged(this);
            }
        }
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator _routine) => Engine.startCoroutine(this, _routine);
        public void StopCoroutine(Coroutine _routine) => Engine.stopCoroutine(_routine);
        public void StopAllCoroutines() => Engine.stopAllCoroutines(this);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type _type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(_type, true);
            so.name = _type.Name;
            Engine.fillSerializedDefaults(so);
            return so;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string _text) => data = System.Text.Encoding.UTF8.GetBytes(_text);
        public TextAsset(byte[] _bytes) => data = _bytes;
        public byte[] bytes => data;
        public string text => System.Text.Encoding.UTF8.GetString(data);
    }

    public class Transform : Component
    {
        private Transform parent_transform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => parent_transform; set => SetParent(value, true); }
        public Transform root => parent_transform == null ? this : parent_transform.root;

        public Vector3 lossyScale => parent_transform == null ? localScale : scale(parent_transform.lossyScale, localScale);
        public Quaternion rotation
        {
            get => parent_transform == null ? localRotation : parent_transform.rotation * localRotation;
            set => localRotation = parent_transform == null ? value : inverse(parent_transform.rotation) * value;
        }
        public Vector3 position
        {
            get => parent_transform == null ? localPosition : parent_transform.TransformPoint(localPosition);
            set => localPosition = parent_transform == null ? value : parent_transform.InverseTransformPoint(value);
        }

        public Vector3 TransformPoint(Vector3 _local) => position + rotation * scale(lossyScale, _local);
        public Vector3 InverseTransformPoint(Vector3 _world)
        {
            Vector3 s = lossyScale, p = inverse(rotation) * (_world - position);
            return new Vector3(s.x == 0 ? 0 : p.x / s.x, s.y == 0 ? 0 : p.y / s.y, s.z == 0 ? 0 : p.z / s.z);
        }

        public void SetParent(Transform _parent) => SetParent(_parent, true);

        public void SetParent(Transform _parent, bool _world_position_stays)
        {
            if (_parent == parent_transform) return;
            Vector3 pos = position, scl = lossyScale;
            Quaternion rot = rotation;
            parent_transform?.children.Remove(this);
            parent_transform = _parent;
            _parent?.children.Add(this);
            if (_world_position_stays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : scl.x / ps.x, ps.y == 0 ? 0 : scl.y / ps.y, ps.z == 0 ? 0 : scl.z / ps.z);
            }
            Engine.sync(gameObject);
        }

        internal IEnumerable<GameObject> subtree()
        {
            yield return gameObject;
            foreach (Transform child in children.ToList())
                foreach (GameObject go in child.subtree()) yield return go;
        }

        private static Vector3 scale(Vector3 _a, Vector3 _b) => new Vector3(_a.x * _b.x, _a.y * _b.y, _a.z * _b.z);
        private static Quaternion inverse(Quaternion _q) => new Quaternion(-_q.x, -_q.y, -_q.z, _q.w);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        /// <summary>
        /// The rect is always centred, as with Unity's default pivot; Unity offsets it by the
        /// RectTransform's actual pivot.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    #region Attributes
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string _header) => header = _header; }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type _type) => m_Type0 = _type;
    }
    /// <summary>
    /// The stub never checks this attribute, so a second such component can be added, where Unity
    /// refuses it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
    #endregion

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object _message) => write(LogType.Log, _message);
        public static void LogWarning(object _message) => write(LogType.Warning, _message);
        public static void LogError(object _message) => write(LogType.Error, _message);
        /// <summary>
        /// Only the exception's type and message are printed, without the stack trace Unity logs.
        /// </summary>
        public static void LogException(Exception _e) => write(LogType.Exception, $"{_e.GetType().Name}: {_e.Message}");

        private static void write(LogType _type, object _message)
        {
            string prefix = _type switch { LogType.Log => "[log] ", LogType.Warning => "[warning] ", LogType.Exception => "[exception] ", _ => "[error] " };
            Console.WriteLine(prefix + _message);
        }
    }

    /// <summary>
    /// These values change only when Engine.frame runs, by a fixed step, instead of following the
    /// real clock as in Unity.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public enum SystemLanguage { English = 10, French = 14, Unknown = 42 }

    public static class Application
    {
        /// <summary>The save folder; the host sets it from its option.</summary>
        public static string persistentDataPath { get; set; } = Path.GetFullPath("persistent");
        /// <summary>The project's Assets folder, read by the string tables.</summary>
        public static string dataPath { get; set; } = Path.GetFullPath("Assets");
        public static string version { get; set; } = "1.0";
        /// <summary>
        /// Settable, and any system language other than French maps to English, where Unity's
        /// property is read-only and reports many languages.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } =
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "fr" ? SystemLanguage.French : SystemLanguage.English;
        /// <summary>
        /// Prints the link instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string _url) => Console.WriteLine("[url] " + _url);
    }

    /// <summary>Kept in the file PlayerPrefs.txt under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loaded_from;

        private static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        private static Dictionary<string, string> prefs
        {
            get
            {
                // A new Application.persistentDataPath makes the next access reload from that
                // folder, dropping values not yet saved.
                if (values != null && loaded_from == file) return values;
                loaded_from = file;
                values = new Dictionary<string, string>();
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                return values;
            }
        }

        public static bool HasKey(string _key) => prefs.ContainsKey(_key);
        /// <summary>
        /// Values are kept as untyped text, so an int key is also read by GetFloat or GetString;
        /// Unity keeps each key's type and returns the default on a mismatch.
        /// </summary>
        public static int GetInt(string _key, int _default = 0) => prefs.TryGetValue(_key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : _default;
        public static float GetFloat(string _key, float _default = 0) => prefs.TryGetValue(_key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : _default;
        public static string GetString(string _key, string _default = "") => prefs.TryGetValue(_key, out string v) ? v : _default;
        public static void SetInt(string _key, int _value) => prefs[_key] = _value.ToString(CultureInfo.InvariantCulture);
        public static void SetFloat(string _key, float _value) => prefs[_key] = _value.ToString(CultureInfo.InvariantCulture);
        public static void SetString(string _key, string _value) => prefs[_key] = _value;

        /// <summary>
        /// Nothing reaches the file unless Save is called; Unity also writes the values when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, prefs.Select(_p => _p.Key + "\t" + _p.Value));
        }
    }
}
