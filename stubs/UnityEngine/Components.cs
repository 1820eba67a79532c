// Stand-in for the Unity engine (UnityEngine): rendering, physics, sound and camera components kept
// as plain state. There is no physics simulation and nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Material()
        {
            color = Color.white;
        }

        public Material(Material source)
        {
            color = source.color;
            _floats = new Dictionary<string, float>(source._floats);
        }

        public Color color { get; set; }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }
    }

    public class Renderer : Component
    {
        Material _material;

        public bool enabled { get; set; } = true;

        /// <summary>
        /// Each renderer has its own copy.
        /// </summary>
        public Material material
        {
            get { return _material ?? (_material = new Material()); }
            set { _material = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[2];

        public Color startColor { get; set; } = Color.white;

        public void SetPosition(int index, Vector3 position)
        {
            _positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return _positions[index];
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
        }
    }

    public class MeshFilter : Component
    {
        Mesh _mesh;

        public Mesh mesh
        {
            get { return _mesh ?? (_mesh = new Mesh()); }
            set { _mesh = value; }
        }
    }

    /// <summary>
    /// Play makes it alive for main.duration of game time.
    /// </summary>
    public class ParticleSystem : Component
    {
        Color _start_color = Color.white;
        float _duration = 1f;
        float _played_at = float.NegativeInfinity;

        public struct MainModule
        {
            ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public Color startColor
            {
                get { return _system._start_color; }
                set { _system._start_color = value; }
            }

            public float duration
            {
                get { return _system._duration; }
                set { _system._duration = value; }
            }
        }

        public MainModule main { get { return new MainModule(this); } }

        public void Play()
        {
            _played_at = Time.time;
        }

        public bool IsAlive()
        {
            // Unity checks for particles still emitting or alive, so a looping system stays alive
            // there; here it is alive only for one duration after Play, and no particles or start
            // lifetimes are counted.
            return Time.time < _played_at + _duration;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>
        /// No physics here: nothing is ever hit.
        /// </summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public class BoxCollider : Collider
    {
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
    }

    /// <summary>
    /// Made by the host when it reports a contact.
    /// </summary>
    public class Collision
    {
        public Collision(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; private set; }
    }

    /// <summary>
    /// Keeps its velocity; nothing moves by itself. Made kinematic, it stops, as in Unity.
    /// </summary>
    public class Rigidbody : Component
    {
        bool _is_kinematic;

        public Vector3 velocity { get; set; }

        public bool isKinematic
        {
            get { return _is_kinematic; }
            set
            {
                _is_kinematic = value;
                if (value)
                {
                    velocity = Vector3.zero;
                }
            }
        }

        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;

        public void AddForce(Vector3 force)
        {
            if (!isKinematic)
            {
                // The change goes into velocity at once; Unity applies the same ForceMode.Force
                // change, force / mass × fixedDeltaTime, at the next physics step.
                velocity += force / mass * Time.fixedDeltaTime;
            }
        }
    }

    public static class Physics
    {
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo)
        {
            // Always reports no hit, unlike Unity, which casts the sphere against the scene's
            // colliders.
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            Console.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "sound: {0} volume {1}", clip == null ? "none" : clip.name, volumeScale));
        }
    }

    /// <summary>
    /// Orthographic.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 10f;

        public static Camera main
        {
            get
            {
                return Engine.Objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
                    .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Camera rotation is ignored, unlike Unity: with the camera at (0,0), size 10 and a
            // 1920x1080 screen, the screen centre (960,540) maps to (0,0) and x=1920 maps to 10 ×
            // 1.778 ≈ 17.78.
            var aspect = Screen.width / (float)Screen.height;
            var p = transform.position;
            return new Vector3(p.x + (position.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                               p.y + (position.y / Screen.height * 2 - 1) * orthographicSize,
                               p.z + position.z);
        }
    }
}
