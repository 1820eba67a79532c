// Stand-in for the Unity engine (UnityEngine): the player loop that the host drives one frame at a
// time (Start, FixedUpdate, Update, coroutines, then end-of-frame destroys and scene loads), message
// calls by name, deferred Destroy and Instantiate.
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
        public const float FRAME_TIME = 1f / 60f;

        internal static List<GameObject> Objects = new List<GameObject>();
        static List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static List<Coroutine> _coroutines = new List<Coroutine>();
        static List<Object> _to_destroy = new List<Object>();
        static Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        static string _scene_to_load;
        static int _frame;
        static bool _cloning;

        /// <summary>
        /// Root objects in the order they were made.
        /// </summary>
        public static IEnumerable<GameObject> Roots
        {
            get { return Objects.Where(o => o.transform.parent == null).ToList(); }
        }

        public static void RunFrame()
        {
            _frame++;
            Time._advance(FRAME_TIME);
            foreach (var mb in _live())
            {
                if (!mb._started)
                {
                    mb._started = true;
                    Message(mb, "Start");
                }
            }
            foreach (var mb in _live())
            {
                if (mb._started)
                {
                    // Exactly one FixedUpdate runs each frame; Unity runs zero or more per frame,
                    // as its fixed timestep requires.
                    Message(mb, "FixedUpdate");
                }
            }
            foreach (var mb in _live())
            {
                if (mb._started)
                {
                    Message(mb, "Update");
                }
            }
            foreach (var co in _coroutines.ToList())
            {
                // A coroutine of a disabled behaviour is paused here until the behaviour is
                // enabled again, while Unity keeps running it; one whose object is inactive is
                // dropped on the next line, as in Unity.
                if (!co._done && co._stepped_frame != _frame && Time.time >= co._resume_at && _alive(co._owner))
                {
                    _step(co);
                }
            }
            _coroutines.RemoveAll(co => co._done || co._owner._destroyed || !co._owner.gameObject.activeInHierarchy);
            _endOfFrame();
            Input._endFrame();
        }

        static List<MonoBehaviour> _live()
        {
            return _behaviours.Where(_alive).ToList();
        }

        static bool _alive(MonoBehaviour mb)
        {
            return !mb._destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        internal static void Awake(Component component)
        {
            if (component._awakened)
            {
                return;
            }
            component._awakened = true;
            if (component is MonoBehaviour mb)
            {
                _behaviours.Add(mb);
                Message(mb, "Awake");
            }
        }

        internal static void AwakeTree(GameObject go)
        {
            if (_cloning || !go.activeInHierarchy)
            {
                return;
            }
            foreach (var component in go._components.ToList())
            {
                Awake(component);
            }
            foreach (var child in go.transform._children.ToList())
            {
                AwakeTree(child.gameObject);
            }
        }

        /// <summary>
        /// Calls a message method found by name, private or public; an exception is logged, as
        /// Unity does, and the frame goes on.
        /// </summary>
        public static void Message(Component component, string name, object arg = null)
        {
            var method = _method(component.GetType(), name);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException);
            }
        }

        static MethodInfo _method(Type type, string name)
        {
            MethodInfo found;
            if (_methods.TryGetValue((type, name), out found))
            {
                return found;
            }
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            }
            _methods[(type, name)] = found;
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { _owner = owner, _routine = routine };
            _coroutines.Add(co);
            _step(co);
            return co;
        }

        static void _step(Coroutine co)
        {
            co._stepped_frame = _frame;
            try
            {
                if (!co._routine.MoveNext())
                {
                    co._done = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                co._done = true;
                return;
            }
            var wait = co._routine.Current as WaitForSeconds;
            // Only WaitForSeconds delays; any other yielded value, including a nested IEnumerator
            // or Coroutine that Unity would wait for, resumes on the next frame.
            co._resume_at = wait == null ? 0 : Time.time + wait._seconds;
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !_to_destroy.Contains(obj))
            {
                _to_destroy.Add(obj);
            }
        }

        static void _endOfFrame()
        {
            while (_to_destroy.Count > 0)
            {
                var obj = _to_destroy[0];
                _to_destroy.RemoveAt(0);
                if (obj is GameObject go)
                {
                    _destroyTree(go);
                }
                else if (obj is Component component && !component._destroyed)
                {
                    _destroyComponent(component);
                    component.gameObject._components.Remove(component);
                }
            }
            if (_scene_to_load != null)
            {
                var scene = _scene_to_load;
                _scene_to_load = null;
                foreach (var root in Roots.Where(r => !r._kept))
                {
                    _destroyTree(root);
                }
                Time._time_since_level_load = 0;
                SceneManager._loaded(scene);
            }
        }

        static void _destroyTree(GameObject go)
        {
            if (go._destroyed)
            {
                return;
            }
            foreach (var child in go.transform._children.ToList())
            {
                _destroyTree(child.gameObject);
            }
            foreach (var component in go._components)
            {
                _destroyComponent(component);
            }
            go._destroyed = true;
            go.transform.SetParent(null, false);
            Objects.Remove(go);
        }

        static void _destroyComponent(Component component)
        {
            component._destroyed = true;
            if (component is MonoBehaviour mb && mb._awakened)
            {
                _behaviours.Remove(mb);
                // Only OnDestroy is sent; Unity sends OnDisable first to a behaviour that is
                // enabled and active.
                Message(mb, "OnDestroy");
            }
        }

        internal static void LoadScene(string name)
        {
            _scene_to_load = name;
        }

        /// <summary>
        /// Copies the object and its children: each component is a new instance with its public
        /// fields and built-in state copied, and references into the original pointing to the copy.
        /// </summary>
        internal static Object Instantiate(Object original, Transform parent)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            _cloning = true;
            GameObject copy;
            try
            {
                copy = _cloneTree(source, map);
                copy.name = source.name + "(Clone)";
                copy.transform.SetParent(parent, false);
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        _copyFields(from, (Component)pair.Value, map);
                    }
                }
            }
            finally
            {
                _cloning = false;
            }
            AwakeTree(copy);
            return map[original];
        }

        static GameObject _cloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = source.tag;
            go.SetActive(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.localEulerAngles = source.transform.localEulerAngles;
            if (source.transform is RectTransform rect)
            {
                ((RectTransform)go.transform).sizeDelta = rect.sizeDelta;
            }
            foreach (var component in source._components.Where(c => !(c is Transform)))
            {
                var new_component = (Component)Activator.CreateInstance(component.GetType(), true);
                go._attach(new_component);
                map[component] = new_component;
            }
            foreach (var child in source.transform._children)
            {
                _cloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        /// <summary>
        /// The stand-in's own components copy all their state; the game's scripts copy their public
        /// fields, as Unity serializes them.
        /// </summary>
        static void _copyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            var own = typeof(Engine).Assembly;
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields of game scripts are skipped, even ones Unity serializes with
                    // SerializeField, so they keep the values their field initializers give.
                    if (!field.IsPublic && t.Assembly != own)
                    {
                        continue;
                    }
                    var value = field.GetValue(from);
                    Object mapped;
                    if (value is Material material)
                    {
                        // A Material in a game script's field is copied too, where Unity leaves
                        // the field on the same material.
                        value = new Material(material);
                    }
                    else if (value is Object obj && map.TryGetValue(obj, out mapped))
                    {
                        value = mapped;
                    }
                    else if (value is Array array)
                    {
                        // Only the array is copied: its elements that point into the original are
                        // not remapped to the copy, as Unity would remap them.
                        value = array.Clone();
                    }
                    else if (value is IList list && t.Assembly == own)
                    {
                        // A list in a game script's field is not copied, so the clone shares it
                        // with the original, where Unity would give the clone its own list.
                        value = Activator.CreateInstance(value.GetType(), list);
                    }
                    field.SetValue(to, value);
                }
            }
        }

        /// <summary>
        /// For a new run in the same process (tests): drops every object but the hidden ones, every
        /// coroutine and pending load, and restarts time.
        /// </summary>
        public static void Reset()
        {
            foreach (var root in Roots.Where(r => r.hideFlags == HideFlags.None))
            {
                _destroyTree(root);
            }
            _coroutines.Clear();
            _to_destroy.Clear();
            _scene_to_load = null;
            Time._reset();
            Input._endFrame();
            Application.quitRequested = false;
        }
    }
}
