// Stand-in for Unity's engine (UnityEngine), not the engine: objects, components, scripts and
// transforms, with only the members the game's scripts call. Transforms compose by translation only
// and keep their rotation as Euler angles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }

        // Clones the whole hierarchy; references inside it point at the clones.
        public static Object Instantiate(Object original)
        {
            var map = new Dictionary<object, object>();
            Collect(((GameObject)original).transform, map);
            // All fields are carried over, private ones included, and a collection other than an
            // array or generic list, such as a Dictionary, stays shared with the original. Unity's
            // Instantiate copies serialized fields only.
            foreach (var clone in map.Values)
                for (var type = clone.GetType(); type != typeof(object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        field.SetValue(clone, Copy(field.GetValue(clone), map));

            var root = (GameObject)map[original];
            root.transform.parent = null;
            foreach (var clone in map.Values)
            {
                var behaviour = clone as MonoBehaviour;
                if (behaviour != null)
                    behaviour.awake = behaviour.started = false;
                if (clone is GameObject)
                    Engine.Objects.Add((GameObject)clone);
            }
            Engine.Activate(root);
            return root;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var go = (GameObject)Instantiate(original);
            go.transform.position = position;
            go.transform.localRotation = rotation;
            return go;
        }

        private static void Collect(Transform transform, Dictionary<object, object> map)
        {
            map[transform.gameObject] = transform.gameObject.MemberwiseClone();
            foreach (var component in transform.gameObject.components)
                map[component] = component.MemberwiseClone();
            foreach (var child in transform.children)
                Collect(child, map);
        }

        private static object Copy(object value, Dictionary<object, object> map)
        {
            object clone;
            if (value is Object)
                return map.TryGetValue(value, out clone) ? clone : value;
            var array = value as Array;
            if (array != null)
            {
                var copy = (Array)array.Clone();
                for (var i = 0; i < copy.Length; i++)
                    copy.SetValue(Copy(copy.GetValue(i), map), i);
                return copy;
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                    copy.Add(Copy(item, map));
                return copy;
            }
            return value;
        }

        public static void Destroy(Object obj)
        {
            var go = obj as GameObject;
            // Only a GameObject is destroyed here, and at once; a component passed in is left in
            // place. Unity removes components too and defers destruction to the end of the frame.
            if (!go)
                return;
            go.transform.parent = null;
            Remove(go);
        }

        private static void Remove(GameObject go)
        {
            go.destroyed = true;
            Engine.Objects.Remove(go);
            foreach (var component in go.components)
            {
                component.destroyed = true;
                var behaviour = component as MonoBehaviour;
                if (behaviour != null && behaviour.awake)
                    behaviour.Call("OnDestroy");
            }
            foreach (var child in go.transform.children)
                Remove(child.gameObject);
        }
    }

    public class GameObject : Object
    {
        public int layer;
        public string tag = "Untagged";
        public Transform transform;
        private bool _active = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public bool activeSelf
        {
            get { return _active; }
        }

        public bool activeInHierarchy
        {
            get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            var was = activeInHierarchy;
            _active = value;
            // Hiding an object calls no OnDisable here, whereas Unity calls it on each script that
            // leaves the active hierarchy.
            if (!was)
                Engine.Activate(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.gameObject = this;
            components.Add(component);
            var behaviour = component as MonoBehaviour;
            if (behaviour != null && activeInHierarchy)
                behaviour.Enable();
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() where T : Component
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            // Inactive children are searched too, whereas Unity's GetComponentInChildren skips
            // them by default.
            return GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        public void SendMessage(string methodName)
        {
            var received = false;
            // Scripts on an inactive object receive the message here too, while Unity sends no
            // messages to inactive objects.
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                received |= behaviour.Call(methodName);
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public Rigidbody rigidbody
        {
            get { return GetComponent<Rigidbody>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public override string name
        {
            get { return gameObject.name; }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public Rigidbody rigidbody
        {
            get { return gameObject.rigidbody; }
        }

        public Collider collider
        {
            get { return gameObject.collider; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        public void Invoke(string methodName, float time)
        {
            Engine.Invokes.Add(Tuple.Create(this, methodName, Time.time + time));
        }

        internal void Enable()
        {
            if (!awake)
            {
                awake = true;
                Call("Awake");
            }
            Call("OnEnable");
        }

        // Calls a script's message as Unity does, whatever its visibility; an exception is logged.
        internal bool Call(string method, params object[] args)
        {
            var info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null)
                return false;
            try
            {
                info.Invoke(this, info.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);
        private Transform _parent;
        internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return _parent; }
            set
            {
                var world = position;
                var angles = eulerAngles;
                if (_parent != null)
                    _parent.children.Remove(this);
                _parent = value;
                if (value != null)
                    value.children.Add(this);
                position = world;
                eulerAngles = angles;
            }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Vector3 eulerAngles
        {
            get { return _parent == null ? localEulerAngles : _parent.eulerAngles + localEulerAngles; }
            set { localEulerAngles = _parent == null ? value : value - _parent.eulerAngles; }
        }

        public Quaternion localRotation
        {
            get { return new Quaternion(localEulerAngles); }
            set { localEulerAngles = value.eulerAngles; }
        }

        public Vector3 forward
        {
            set
            {
                var d = value.normalized;
                eulerAngles = new Vector3(-(float)Math.Asin(d.y) * 57.29578f, (float)Math.Atan2(d.x, d.z) * 57.29578f, 0);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return children.GetEnumerator();
        }

        public void LookAt(Vector3 worldPosition)
        {
            forward = worldPosition - position;
        }
    }
}
