// Stand-in for the Unity engine's GameObject (UnityEngine); see README.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// A node of the scene hierarchy holding components; its Transform is always the first component.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _dontDestroyOnLoad;
        internal Transform _transform;

        /// <summary>
        /// tag is a plain field here and accepts any string, whereas Unity throws when a tag that
        /// is not defined in the project is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every object here stands on the UI canvas, so each gets the UI's RectTransform.
            _transform = new RectTransform();
            // Unity gives a new GameObject a plain Transform, so here
            // GetComponent<RectTransform>() finds a component on objects where Unity would return
            // null.
            AttachInternal(_transform);
            EngineLoop.Register(this);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Scene scene
        {
            // This returns the active scene for every object, whereas Unity returns the scene the
            // object belongs to, such as the DontDestroyOnLoad scene for objects moved there.
            get { return SceneManager.GetActiveScene(); }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = _transform._parent;
                return _activeSelf && !_destroyed && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// Activates or deactivates the object, running OnEnable/Awake or OnDisable down its hierarchy.
        /// </summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (was && !now)
            {
                Lifecycle.Deactivate(this);
            }
            else if (!was && now)
            {
                Lifecycle.Activate(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds a component: required components first, serialized fields filled, then Awake/OnEnable
        /// when the object is active (deferred otherwise).
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type required in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            Component component = CreateComponent(type);
            SerializedFields.Fill(component, this);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                Lifecycle.Wake(behaviour);
            }
            return component;
        }

        /// <summary>
        /// Creates and attaches a component without filling fields or lifecycle calls; a RectTransform
        /// replaces the plain Transform.
        /// </summary>
        internal Component CreateComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(_transform is RectTransform))
            {
                var rect = new RectTransform();
                _transform.MoveTo(rect);
                _components[0] = rect;
                rect._gameObject = this;
                _transform = rect;
                return rect;
            }
            if (type == typeof(Transform))
            {
                return _transform;
            }
            var component = (Component)Activator.CreateInstance(type, true);
            AttachInternal(component);
            return component;
        }

        private void AttachInternal(Component component)
        {
            component._gameObject = this;
            _components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                EngineLoop.Register(behaviour);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            CollectComponents(result, false, true);
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            CollectComponents(result, includeInactive, false);
            return result.ToArray();
        }

        private void CollectComponents<T>(List<T> result, bool includeInactive, bool selfOnly)
        {
            if (!selfOnly && !includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in _components)
            {
                if (c is T t)
                {
                    result.Add(t);
                }
            }
            if (selfOnly)
            {
                return;
            }
            foreach (Transform child in _transform._children)
            {
                child.gameObject.CollectComponents(result, includeInactive, false);
            }
        }

        /// <summary>
        /// Calls the named method on every MonoBehaviour of this object (the platform's way of
        /// calling scripts).
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in _components.ToArray())
            {
                if (c is MonoBehaviour behaviour)
                {
                    Lifecycle.CallMessage(behaviour, methodName, value == null ? new object[0] : new[] { value });
                }
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.GameObjects)
            {
                if (go.activeInHierarchy && (go.name == name || go._transform.GetPath().EndsWith("/" + name)))
                {
                    return go;
                }
            }
            return null;
        }

        internal override void DestroyNow()
        {
            if (_destroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                Lifecycle.Deactivate(this);
            }
            DestroyTree();
            _transform.SetParent(null);
        }

        private void DestroyTree()
        {
            foreach (Transform child in _transform._children.ToArray())
            {
                child.gameObject.DestroyTree();
            }
            for (int i = _components.Count - 1; i >= 0; i--)
            {
                Lifecycle.DestroyComponent(_components[i]);
            }
            _destroyed = true;
            EngineLoop.Unregister(this);
        }
    }
}
