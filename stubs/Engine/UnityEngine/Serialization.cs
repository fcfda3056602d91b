// Stand-in for the Unity engine's scene deserialization and Instantiate cloning (UnityEngine); see README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Fills the null serialized fields of a new component as a scene would: components and
    /// GameObjects become child objects named after the field, ScriptableObjects new instances,
    /// arrays and lists empty, strings "", [Serializable] classes new instances. Only the game's own
    /// classes are filled; the engine's stand-ins set up their own fields.
    /// </summary>
    internal static class SerializedFields
    {
        private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Assembly _engine = typeof(Object).Assembly;

        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        internal static bool IsPlainSerializable(Type type)
        {
            return type.IsClass && !type.IsAbstract && type.IsSerializable && !typeof(Object).IsAssignableFrom(type)
                && !typeof(Delegate).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly
                && type.GetConstructor(Type.EmptyTypes) != null;
        }

        internal static void Fill(object target, GameObject go)
        {
            Fill(target, go, new List<Type>());
        }

        private static void Fill(object target, GameObject go, List<Type> plainChain)
        {
            for (Type t = target.GetType(); t != null && t.Assembly != _engine; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (IsSerialized(f) && f.GetValue(target) == null)
                    {
                        object value = Create(f.FieldType, f.Name, go, plainChain);
                        if (value != null)
                        {
                            f.SetValue(target, value);
                        }
                    }
                }
            }
        }

        private static object Create(Type type, string name, GameObject go, List<Type> plainChain)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            // A null GameObject field gets a new child named after the field, and a component
            // field gets that component on such a child. Unity leaves unassigned references null.
            if (type == typeof(GameObject))
            {
                return go == null ? null : Child(go, name);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (go == null || type.IsAbstract || type == typeof(MonoBehaviour) || type == typeof(Behaviour) || type == typeof(Component)
                    || (typeof(MonoBehaviour).IsAssignableFrom(type) && OnAncestorChain(go, type)))
                {
                    return null;
                }
                GameObject child = Child(go, name);
                return child.GetComponent(type) ?? child.AddComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // Unity leaves an unassigned ScriptableObject field null. Here each gets its own
                // new instance, with Awake and OnEnable run.
                return type.IsAbstract ? null : ScriptableObject.CreateInstance(type);
            }
            // A type already being filled further up the chain is left null, so a class holding a
            // field of its own type stops after one level. Unity nests such fields down to a fixed
            // depth limit instead.
            if (IsPlainSerializable(type) && !plainChain.Contains(type))
            {
                object value = Activator.CreateInstance(type);
                plainChain.Add(type);
                Fill(value, go, plainChain);
                plainChain.Remove(type);
                return value;
            }
            return null;
        }

        private static bool OnAncestorChain(GameObject go, Type type)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t.gameObject.GetComponent(type) != null)
                {
                    return true;
                }
            }
            return false;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>
        /// Copies the serialized state of <paramref name="source"/> into <paramref name="target"/>:
        /// the game's serialized fields and every writable field of the engine's stand-ins, with
        /// references to objects in <paramref name="map"/> replaced by their clones.
        /// </summary>
        internal static void Copy(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(Transform) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (t.Assembly == _engine ? !f.IsInitOnly && !f.IsLiteral : IsSerialized(f))
                    {
                        f.SetValue(target, CopyValue(f.GetValue(source), map));
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object clone) ? clone : obj;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            if (IsPlainSerializable(type))
            {
                object copy = Activator.CreateInstance(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(Declared))
                    {
                        if (IsSerialized(f))
                        {
                            f.SetValue(copy, CopyValue(f.GetValue(value), map));
                        }
                    }
                }
                return copy;
            }
            // Any other reference, such as a dictionary or a class without [Serializable], is
            // shared with the source. Unity does not serialize such values, so its clone keeps
            // what its own constructor set.
            return value;
        }
    }

    /// <summary>
    /// Instantiate: clones a GameObject hierarchy (or a ScriptableObject) with its components'
    /// serialized fields, remapping references inside the hierarchy to the clones.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            if (original is ScriptableObject asset)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(original.GetType(), true);
                SerializedFields.Copy(asset, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component component)
                {
                    SerializedFields.Copy(component, pair.Value, map);
                }
            }
            root.transform.SetParent(parent, false);
            if (root.activeInHierarchy)
            {
                Lifecycle.Activate(root);
            }
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name);
            clone._activeSelf = source._activeSelf;
            clone.tag = source.tag;
            clone.layer = source.layer;
            map[source] = clone;
            foreach (Component component in source._components)
            {
                Component copy = clone.CreateComponent(component.GetType());
                if (copy is Behaviour behaviour)
                {
                    behaviour._enabled = ((Behaviour)component)._enabled;
                }
                map[component] = copy;
            }
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (Transform child in source.transform._children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform._parent = clone.transform;
                clone.transform._children.Add(childClone.transform);
            }
            return clone;
        }
    }
}
