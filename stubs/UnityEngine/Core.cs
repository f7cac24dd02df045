// Stand-in for the Unity engine: objects, components, the transform hierarchy and script behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // The clone keeps the original's local pose under its new parent.
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var clone = EngineHost.Clone(original);
            clone.transform.SetParent(parent, false);
            return EngineHost.Wake(clone);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clone = EngineHost.Clone(original);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return EngineHost.Wake(clone);
        }

        // Destroyed at the end of the frame, as in the engine.
        public static void Destroy(Object obj) => EngineHost.destroyQueue.Add(obj);
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when a tag is set that is not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;
        internal bool inScene = true, destroyed;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            EngineHost.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy) EngineHost.Wake(this);
            else if (was && !value) EngineHost.coroutines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
        }

        // Finds active objects only.
        public static GameObject Find(string name) =>
            EngineHost.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb) EngineHost.WakeOne(mb);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        // Inactive objects are skipped, as in the engine's default lookup.
        public T[] GetComponentsInChildren<T>() =>
            transform.Walk().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        /// <summary>
        /// Inactive objects are searched too here, whereas Unity's GetComponentInParent by default
        /// returns only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        // Calls the named method, public or private, on every script of an active object.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
                EngineHost.Call(mb, methodName, value);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent => parentTransform;

        // Scale is kept for the scripts to read; positions ignore it.
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal IEnumerable<GameObject> Walk() =>
            new[] { gameObject }.Concat(children.ToList().SelectMany(c => c.Walk()));
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field here, whereas in Unity changing a script's enabled calls its
        /// OnEnable or OnDisable.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        // Runs to the first yield at once, then resumes in later frames.
        public void StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
        /// <summary>
        /// Both overloads return nothing here, so callers cannot keep a handle to stop the routine,
        /// unlike Unity, whose StartCoroutine returns a Coroutine.
        /// </summary>
        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)EngineHost.Call(this, methodName));

        // In scaled time.
        public void Invoke(string methodName, float time) => EngineHost.After(time, this, () => EngineHost.Call(this, methodName));
    }
}
