// Engine stand-in: Object, GameObject, Component, Behaviour, MonoBehaviour and Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object o) { if (o) Engine.destroyQueue.Add(o); }
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object Instantiate(Object original) => Instantiate(original, Vector3.zero, Quaternion.identity, false);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Instantiate(original, position, rotation, true);
        static Object Instantiate(Object original, Vector3 position, Quaternion rotation, bool place)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject clone = Engine.Clone(source, place, position, rotation);
            if (original is GameObject) return clone;
            int index = Array.IndexOf(source.components.Where(c => c.GetType() == original.GetType()).ToArray(), original);
            return clone.components.Where(c => c.GetType() == original.GetType()).ElementAt(index);
        }

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).Cast<Object>().FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type)
        {
            IEnumerable<Object> found = type == typeof(GameObject)
                ? Engine.SceneObjects().Where(g => g.activeInHierarchy)
                : Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed);
            Object[] list = found.ToArray();
            Array result = Array.CreateInstance(type, list.Length);
            Array.Copy(list, result, list.Length);
            return (Object[])result;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool keepOnLoad;
        internal bool template;

        public GameObject(string name)
        {
            this.name = name;
            AddComponentOfType(typeof(Transform));
            Engine.roots.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => activeFlag && !destroyed && (transform.parent != null ? transform.parent.gameObject.activeInHierarchy : !template && Engine.roots.Contains(this));
        internal bool activeChain => activeFlag && (transform.parent == null || transform.parent.gameObject.activeChain);

        public void SetActive(bool value)
        {
            activeFlag = value;
            if (value) Engine.AwakeHierarchy(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Component c = AddComponentOfType(type);
            if (c is MonoBehaviour mb && activeInHierarchy && !Engine.loading) Engine.Awake(mb);
            return c;
        }
        internal Component AddComponentOfType(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
            return c;
        }

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T GetComponentInChildren<T>() where T : Component => transform.GetComponentInChildren<T>();
        public Renderer renderer => GetComponent<Renderer>();

        public void SendMessage(string method, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
                received |= Engine.Send(mb, method, null);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        /// <summary>
        /// A name holding '/' is compared whole here against each object's own name, unlike Unity's
        /// GameObject.Find, which reads such a name as a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public new string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var found = new List<T>();
            void Walk(GameObject g)
            {
                if (!g.activeSelf) return;
                found.AddRange(g.components.OfType<T>().Where(c => !c.destroyed));
                foreach (Transform child in g.transform) Walk(child.gameObject);
            }
            Walk(gameObject);
            return found.ToArray();
        }

        public Renderer renderer => GetComponent<Renderer>();
        public Light light => GetComponent<Light>();
        public Camera camera => GetComponent<Camera>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
        public NetworkView networkView => GetComponent<NetworkView>();

        // Called when the object first becomes active, for the engine's own components.
        internal bool awakeDone;
        internal virtual void EngineAwake() { }
        public override string ToString() => gameObject.name + " (" + GetType().Name + ")";
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set
            {
                // Setting the parent keeps localPosition and localRotation, so the world position
                // moves with the new parent; Unity's parent setter instead keeps the world
                // position and recomputes the local values.
                parentTransform?.children.Remove(this);
                if (parentTransform == null) Engine.roots.Remove(gameObject);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                else Engine.roots.Add(gameObject);
            }
        }
        public Transform root => parentTransform == null ? this : parentTransform.root;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            // Parent localScale takes no part in position here, unlike Unity, where a parent scale
            // of 2 doubles the world offset of a child's localPosition.
            set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }
        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }
        public Vector3 forward => rotation * Vector3.forward;

        public void Translate(Vector3 v, Space space = Space.Self) => position += space == Space.Self ? rotation * v : v;
        public void Translate(float x, float y, float z, Space space = Space.Self) => Translate(new Vector3(x, y, z), space);
        public void LookAt(Vector3 target) => rotation = Quaternion.LookRotation(target - position);

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part && !c.destroyed);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string name) => Find(name);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
