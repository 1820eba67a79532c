// Stand-in for the Unity engine (UnityEngine): objects, components and the transform hierarchy,
// with Unity's rules for awaking, activation, parenting and copying.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags
    {
        None,
        HideAndDontSave
    }

    /// <summary>
    /// Unlike Unity, Object has no == override, so a destroyed object still compares unequal to
    /// null; only the internal _destroyed flag marks it.
    /// </summary>
    public class Object
    {
        string _name;

        /// <summary>
        /// A component's name is its object's.
        /// </summary>
        public string name
        {
            get { return this is Component c && c.gameObject != null ? c.gameObject.name : _name; }
            set
            {
                if (this is Component c && c.gameObject != null)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    _name = value;
                }
            }
        }

        public HideFlags hideFlags { get; set; }
        internal bool _destroyed;

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component).gameObject;
            // Unity ignores DontDestroyOnLoad on a non-root object and logs a warning; this stub
            // instead keeps the whole hierarchy the target sits in by marking its root.
            go.transform.root.gameObject._kept = true;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Engine.Instantiate(original, parent);
        }

        /// <summary>
        /// Unity's Object.ToString adds the type in brackets after the name; this stub returns the
        /// name alone.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> _components = new List<Component>();
        internal bool _kept;
        bool _active_self = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tag = "Untagged";
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            _attach(transform);
            Engine.Objects.Add(this);
            foreach (var type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform { get; private set; }
        public string tag { get; set; }
        public bool activeSelf { get { return _active_self; } }

        public bool activeInHierarchy
        {
            get { return _active_self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal void _attach(Component component)
        {
            component.gameObject = this;
            _components.Add(component);
        }

        /// <summary>
        /// Adds the components named by [RequireComponent] first; awakes at once if the object is
        /// active in the hierarchy.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.m_Type0) == null)
                {
                    AddComponent(required.m_Type0);
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            _attach(component);
            if (activeInHierarchy)
            {
                Engine.Awake(component);
            }
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return _components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponent<T>()
        {
            foreach (var component in _components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public void SetActive(bool value)
        {
            if (_active_self == value)
            {
                return;
            }
            _active_self = value;
            if (activeInHierarchy)
            {
                Engine.AwakeTree(this);
            }
        }

        /// <summary>
        /// Calls the method on every component that has it, private or public.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var component in _components.ToList())
            {
                Engine.Message(component, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        internal bool _awakened;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _started;

        /// <summary>
        /// Runs the routine to its first yield at once.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine._done = true;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal float _resume_at;
        internal int _stepped_frame;
        internal bool _done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    /// <summary>
    /// Position and scale in the hierarchy; rotation is kept as angles and left out of the maths.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        /// <summary>
        /// Setting the parent keeps the world position and scale, as Unity does.
        /// </summary>
        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root { get { return _parent == null ? this : _parent.root; } }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world_pos = position;
            var world_scale = lossyScale;
            if (_parent != null)
            {
                _parent._children.Remove(this);
            }
            _parent = p;
            if (p != null)
            {
                p._children.Add(this);
            }
            if (worldPositionStays)
            {
                var parent_scale = p == null ? Vector3.one : p.lossyScale;
                localPosition = p == null ? world_pos : p.InverseTransformPoint(world_pos);
                localScale = new Vector3(_div(world_scale.x, parent_scale.x), _div(world_scale.y, parent_scale.y), _div(world_scale.z, parent_scale.z));
            }
            if (gameObject.activeInHierarchy)
            {
                Engine.AwakeTree(gameObject);
            }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var d = point - position;
            var s = lossyScale;
            return new Vector3(_div(d.x, s.x), _div(d.y, s.y), _div(d.z, s.z));
        }

        static float _div(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        public int childCount { get { return _children.Count; } }

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        /// <summary>
        /// A path of child names joined with '/'.
        /// </summary>
        public Transform Find(string path)
        {
            var current = this;
            foreach (var part in path.Split('/'))
            {
                current = current._children.FirstOrDefault(c => c.gameObject.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public Transform FindChild(string path)
        {
            return Find(path);
        }

        public IEnumerator GetEnumerator()
        {
            return _children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }
}
