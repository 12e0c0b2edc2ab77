/*
 * Stand-in for the Unity engine (UnityEngine), not Unity itself: a 2D scene graph of GameObjects,
 * components and RectTransforms with parent-relative layout math, Instantiate as a deep copy whose
 * inner references point into the copy, Destroy with Unity's null rule, Awake and OnEnable when an
 * object becomes active, and EngineLoop.Step as the frame loop that a host or test calls (Time,
 * Update, coroutines, LateUpdate). Destroy acts at once and worldPositionStays is not honoured.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private bool _destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        private static bool IsNull(Object o) => o is null || o._destroyed;

        /// <summary>
        /// Destroy calls no OnDisable or OnDestroy here, whereas Unity calls them on the destroyed
        /// object's behaviours.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj) obj.Kill();
        }

        internal virtual void Kill() => _destroyed = true;

        public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>();
            original.CloneTree(map);
            foreach (Object copy in map.Values) Remap(copy, map);
            GameObject root = (GameObject)map[original];
            root.transform._parent = null;
            root._asset = false;
            root.transform.SetParent(parent, false);
            if (root.activeInHierarchy) root.Wake();
            return root;
        }

        /// <summary>
        /// MemberwiseClone copies every field, private ones included, and a Dictionary or other
        /// field that is not a generic list or array stays shared with the original. Unity's
        /// Instantiate copies only serialized fields and leaves the rest at their initial values.
        /// </summary>
        internal Object Clone() => (Object)MemberwiseClone();

        // Every field of the copy that refers into the original tree is pointed at the same object
        // of the copy; lists and arrays are copied the same way, item by item.
        private static void Remap(Object copy, Dictionary<Object, Object> map)
        {
            object Map(object v) => v is Object o && map.TryGetValue(o, out Object m) ? m : v;
            for (Type t = copy.GetType(); t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(copy);
                    if (value is Array array)
                    {
                        Array fresh = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                        for (int i = 0; i < array.Length; i++) fresh.SetValue(Map(array.GetValue(i)), i);
                        f.SetValue(copy, fresh);
                    }
                    else if (value is IList list && value.GetType().IsGenericType)
                    {
                        IList fresh = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object item in list) fresh.Add(Map(item));
                        f.SetValue(copy, fresh);
                    }
                    else f.SetValue(copy, Map(value));
                }
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _asset;
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            EngineLoop.Objects.Add(this);
            _transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type t in components.Where(c => !typeof(Transform).IsAssignableFrom(c))) AddComponent(t);
        }

        public Transform transform => _transform;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => ActiveChain && !Root._asset;
        internal bool ActiveChain => _activeSelf && (_transform._parent == null || _transform._parent.gameObject.ActiveChain);
        private GameObject Root => _transform._parent == null ? this : _transform._parent.gameObject.Root;

        /// <summary>
        /// Turning an object off calls no OnDisable here, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (!was && activeInHierarchy) Wake();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component._gameObject = this;
            _components.Add(component);
            if (component is Behaviour behaviour && activeInHierarchy) behaviour.Activate();
            return component;
        }

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
        public Component GetComponent(Type type) => _components.FirstOrDefault(c => c && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => _components.Where(c => c).OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !ActiveChain) return Array.Empty<T>();
            return GetComponents<T>().Concat(_transform._children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        internal void Wake()
        {
            foreach (Component c in _components.ToArray())
                if (c is Behaviour b && b && this) b.Activate();
            foreach (Transform child in _transform._children.ToArray())
                if (child.gameObject._activeSelf && this) child.gameObject.Wake();
        }

        internal void CloneTree(Dictionary<Object, Object> map)
        {
            var copy = (GameObject)Clone();
            map[this] = copy;
            EngineLoop.Objects.Add(copy);
            foreach (Component c in _components)
            {
                var cc = (Component)c.Clone();
                if (cc is Behaviour b) b._awoken = false;
                map[c] = cc;
            }
            foreach (Transform child in _transform._children) child.gameObject.CloneTree(map);
        }

        internal override void Kill()
        {
            base.Kill();
            EngineLoop.Objects.Remove(this);
            _transform._parent?._children.Remove(_transform);
            foreach (Transform child in _transform._children.ToArray()) child.gameObject.Kill();
            foreach (Component c in _components) c.KillSelf();
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        public GameObject gameObject => _gameObject;
        public override string name { get => _gameObject.name; set => _gameObject.name = value; }
        public Transform transform => _gameObject.transform;
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        internal void KillSelf() => base.Kill();

        internal override void Kill()
        {
            KillSelf();
            _gameObject._components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool _awoken;
        /// <summary>
        /// This is a plain field here, so setting it calls no OnEnable or OnDisable, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;

        internal void Activate()
        {
            if (!_awoken)
            {
                _awoken = true;
                EngineLoop.Call(this, "Awake");
            }
            if (enabled && this) EngineLoop.Call(this, "OnEnable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) EngineLoop.Coroutines.Add((this, routine));
            return new Coroutine();
        }
    }

    public sealed class Coroutine
    {
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> _children = new List<Transform>();
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            _parent?._children.Remove(this);
            _parent = newParent;
            newParent?._children.Add(this);
            if (!was && gameObject.activeInHierarchy) gameObject.Wake();
        }

        public Transform Find(string path)
        {
            Transform at = this;
            foreach (string part in path.Split('/'))
            {
                at = at._children.FirstOrDefault(c => c.name == part);
                if (at == null) return null;
            }
            return at;
        }

        /// <summary>
        /// A root gives 0 here; Unity gives its index among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => _parent == null ? 0 : _parent._children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            _parent._children.Remove(this);
            _parent._children.Insert(Math.Clamp(index, 0, _parent._children.Count), this);
        }

        public bool IsChildOf(Transform other) => this == other || (_parent != null && _parent.IsChildOf(other));

        // Where this transform's pivot stands in its parent's space.
        internal virtual Vector2 PivotInParent() => Vector2.zero;

        /// <summary>
        /// Only pivot, anchors, position and x and y scale count here, because these transforms
        /// have no rotation. A plain Transform also has no position of its own, so its pivot sits
        /// at its parent's origin.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            Vector2 p = PivotInParent();
            var local = new Vector3(p.x + point.x * localScale.x, p.y + point.y * localScale.y, point.z);
            return _parent == null ? local : _parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = _parent == null ? point : _parent.InverseTransformPoint(point);
            Vector2 p = PivotInParent();
            return new Vector3((local.x - p.x) / localScale.x, (local.y - p.y) / localScale.y, local.z);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 anchoredPosition;

        private Vector2 ParentSize => _parent is RectTransform p ? p.rect.size : Vector2.zero;

        public Rect rect
        {
            get
            {
                Vector2 parent = ParentSize;
                float w = parent.x * (anchorMax.x - anchorMin.x) + sizeDelta.x;
                float h = parent.y * (anchorMax.y - anchorMin.y) + sizeDelta.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                Vector2 move = value - offsetMin;
                sizeDelta -= move;
                anchoredPosition += Vector2.Scale(move, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                Vector2 move = value - offsetMax;
                sizeDelta += move;
                anchoredPosition += Vector2.Scale(move, pivot);
            }
        }

        internal override Vector2 PivotInParent()
        {
            if (_parent is not RectTransform p) return anchoredPosition;
            Rect r = p.rect;
            float ax = anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x;
            float ay = anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y;
            return new Vector2(r.xMin + r.width * ax, r.yMin + r.height * ay) + anchoredPosition;
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
    }

    /// <summary>The frame loop a host calls: the engine's part, which the stand-in leaves to its caller.</summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour Owner, IEnumerator Routine)> Coroutines = new List<(MonoBehaviour, IEnumerator)>();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Step(float seconds = 1f / 60f)
        {
            Time.Advance(seconds);
            // Start is never called here, though Unity calls it before a behaviour's first Update.
            CallAll("Update");
            // Each routine resumes on the next Step whatever it yielded, so a WaitForSeconds lasts
            // one frame here. A routine stops only when its owner is destroyed, whereas Unity also
            // stops it when its object goes inactive.
            foreach (var co in Coroutines.ToArray())
                if (!co.Owner || !co.Routine.MoveNext()) Coroutines.Remove(co);
            CallAll("LateUpdate");
        }

        private static void CallAll(string method)
        {
            foreach (GameObject go in Objects.ToArray())
                if (go && go.activeInHierarchy)
                    foreach (Behaviour b in go.GetComponents<Behaviour>())
                        if (b && b.enabled && b._awoken) Call(b, method);
        }

        internal static void Call(Behaviour target, string method)
        {
            Type type = target.GetType();
            if (!Methods.TryGetValue((type, method), out MethodInfo info))
            {
                for (Type t = type; info == null && t != null; t = t.BaseType)
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                Methods[(type, method)] = info;
            }
            info?.Invoke(target, null);
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// All three clocks are the summed Step times here; in Unity realtimeSinceStartup is
        /// wall-clock time, and the unscaled clocks ignore Time.timeScale.
        /// </summary>
        public static float unscaledTime => time;
        public static float unscaledDeltaTime => deltaTime;
        public static float realtimeSinceStartup => time;

        internal static void Advance(float seconds)
        {
            deltaTime = seconds;
            time += seconds;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These sizes are fixed here; Unity gives the current screen or window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    /// <summary>A blank placeholder: sprites carry only a name here.</summary>
    public sealed class Sprite : Object
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
