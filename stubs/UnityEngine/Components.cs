// Stand-in for the Unity engine: physics, camera, rendering, light, sound and animation components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;

        /// <summary>
        /// Mass is ignored here, as if every body weighed 1; Unity divides both Force and Impulse
        /// by the body's mass.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += mode == ForceMode.Impulse ? force : force * Time.deltaTime;

        internal void Step()
        {
            if (isKinematic) return;
            velocity += Physics.gravity * Time.deltaTime;
            transform.position += velocity * Time.deltaTime;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual bool Hit(Ray ray, out float distance) { distance = 0; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // The ray is taken into the box's own space, so the box turns with its object.
        internal override bool Hit(Ray ray, out float distance)
        {
            var inverse = Quaternion.Inverse(transform.rotation);
            Vector3 o = inverse * (ray.origin - transform.position) - center, d = inverse * ray.direction;
            float near = 0, far = float.MaxValue;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                // Size is not multiplied by the transform's scale here, unlike Unity, whose box
                // collider grows with its object's scale.
                float half = size[i] / 2;
                if (Math.Abs(d[i]) < 1e-6f)
                {
                    if (Math.Abs(o[i]) > half) return false;
                    continue;
                }
                float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            // A ray that starts inside a box hits it at distance 0 here; Unity's Raycast does not
            // report colliders that contain the ray's origin.
            distance = near;
            return near <= far;
        }
    }

    public class Collision
    {
        public Collider collider;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        // The nearest enabled collider of an active object along the ray.
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            float best = float.MaxValue;
            foreach (var c in EngineHost.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()))
                if (c.enabled && c.Hit(ray, out float d) && d < best)
                {
                    best = d;
                    hit = new RaycastHit { collider = c, point = ray.origin + ray.direction * d };
                }
            return hit.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        // A fixed screen of Width x Height pixels, PixelsPerUnit to a world unit, looking straight ahead.
        public const float Width = 800, Height = 600, PixelsPerUnit = 4;

        public static Camera main => EngineHost.objects
            .Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Ray ScreenPointToRay(Vector3 point)
        {
            var r = transform.rotation;
            var offset = new Vector3((point.x - Width / 2) / PixelsPerUnit, (point.y - Height / 2) / PixelsPerUnit, 0);
            // Every ray leaves along the camera's forward direction, so the rays are parallel. In
            // a Unity perspective camera, rays spread out from the camera's position.
            return new Ray(transform.position + r * offset, r * Vector3.forward);
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Skybox : Behaviour { }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => Debug.Log("Sound: " + clip.name);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, (string method, float length)> clipEvents = new Dictionary<string, (string, float)>();

        // No clip here is driven by a bool.
        public void SetBool(string name, bool value) { }

        // A bound trigger plays a clip whose event calls its method on this object when the clip ends.
        public void SetTrigger(string name)
        {
            if (enabled && clipEvents.TryGetValue(name, out var e))
                EngineHost.After(e.length, this, () =>
                {
                    if (enabled) gameObject.SendMessage(e.method);
                });
        }

        // The host's part, not the engine's API: what the scene's animation clip would hold.
        public void HostBindEvent(string trigger, string method, float clipLength = 0.5f) => clipEvents[trigger] = (method, clipLength);
    }
}
