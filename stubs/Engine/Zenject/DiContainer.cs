// Stand-in for the Zenject dependency injection library's container (Zenject); see README.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Marks a field, property, method or constructor parameter that the container fills.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method
        | AttributeTargets.Parameter | AttributeTargets.Constructor)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }

        public bool Optional { get; set; }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }
    }

    internal enum BindScope
    {
        Transient,
        Single,
        Cached
    }

    internal class Binding
    {
        public readonly List<Type> Contracts = new List<Type>();
        public object Id;
        public Type Concrete;
        public bool HasInstance;
        public object Instance;
        public BindScope Scope;
        public object Cached;
        public bool NonLazy;
    }

    /// <summary>
    /// Fluent binder returned by the Bind calls; every step returns the same binder.
    /// </summary>
    public class ConcreteIdBinder
    {
        private readonly DiContainer _container;
        private readonly Binding _binding;

        internal ConcreteIdBinder(DiContainer container, Binding binding)
        {
            _container = container;
            _binding = binding;
        }

        /// <summary>
        /// Every step returns this same binder, so WithId, To, FromInstance, the scope calls and
        /// NonLazy can come in any order and be repeated, the last call winning; Zenject's binder
        /// types fix the order, with WithId before To and the scope after it.
        /// </summary>
        public ConcreteIdBinder WithId(object id)
        {
            _binding.Id = id;
            return this;
        }

        public ConcreteIdBinder To<TConcrete>()
        {
            return To(typeof(TConcrete));
        }

        public ConcreteIdBinder To(Type concrete)
        {
            var wrong = _binding.Contracts.FirstOrDefault(c => !c.IsAssignableFrom(concrete));
            if (wrong != null)
            {
                throw new ZenjectException($"Invalid bind: '{concrete.FullName}' does not derive from '{wrong.FullName}'");
            }
            _binding.Concrete = concrete;
            return this;
        }

        public ConcreteIdBinder FromInstance(object instance)
        {
            _binding.Instance = instance;
            _binding.HasInstance = true;
            _container.QueueForInject(instance);
            return this;
        }

        public ConcreteIdBinder AsSingle()
        {
            _binding.Scope = BindScope.Single;
            return this;
        }

        public ConcreteIdBinder AsTransient()
        {
            _binding.Scope = BindScope.Transient;
            return this;
        }

        public ConcreteIdBinder AsCached()
        {
            _binding.Scope = BindScope.Cached;
            return this;
        }

        public ConcreteIdBinder NonLazy()
        {
            _binding.NonLazy = true;
            return this;
        }
    }

    /// <summary>
    /// Reflection-based container: bindings by contract type and id, constructor, field, property and
    /// method injection, and instantiation with extra arguments matched by type before the bindings.
    /// </summary>
    public class DiContainer
    {
        private const BindingFlags MemberFlags =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly Dictionary<Type, object> _singles = new Dictionary<Type, object>();
        private readonly HashSet<Binding> _building = new HashSet<Binding>();
        private readonly List<object> _injectQueue = new List<object>();

        public DiContainer()
        {
            var self = new Binding { Concrete = typeof(DiContainer), HasInstance = true, Instance = this };
            self.Contracts.Add(typeof(DiContainer));
            _bindings.Add(self);
        }

        public ConcreteIdBinder Bind<TContract>()
        {
            return Bind(typeof(TContract));
        }

        public ConcreteIdBinder Bind(params Type[] contracts)
        {
            var binding = new Binding { Concrete = contracts.Length == 1 ? contracts[0] : null };
            binding.Contracts.AddRange(contracts);
            _bindings.Add(binding);
            return new ConcreteIdBinder(this, binding);
        }

        public ConcreteIdBinder BindInterfacesTo<T>()
        {
            return Bind(typeof(T).GetInterfaces()).To<T>();
        }

        public ConcreteIdBinder BindInterfacesAndSelfTo<T>()
        {
            return Bind(typeof(T).GetInterfaces().Append(typeof(T)).ToArray()).To<T>();
        }

        public ConcreteIdBinder BindInstance<T>(T instance)
        {
            return Bind<T>().FromInstance(instance);
        }

        public T Resolve<T>()
        {
            return (T) Resolve(typeof(T), null);
        }

        public T ResolveId<T>(object id)
        {
            return (T) Resolve(typeof(T), id);
        }

        public T TryResolve<T>() where T : class
        {
            return TryFind(typeof(T), null, out var value) ? (T) value : null;
        }

        public T Instantiate<T>()
        {
            return (T) Instantiate(typeof(T), Array.Empty<object>());
        }

        public T Instantiate<T>(IEnumerable<object> extraArgs)
        {
            return (T) Instantiate(typeof(T), extraArgs);
        }

        /// <summary>
        /// Creates <paramref name="type"/> through its [Inject] constructor (else the public one with
        /// the fewest parameters), taking each parameter from the extra arguments by type first, then
        /// from the bindings, and fills its [Inject] members.
        /// </summary>
        public object Instantiate(Type type, IEnumerable<object> extraArgs)
        {
            if (type.IsAbstract || type.IsInterface || typeof(Component).IsAssignableFrom(type))
            {
                throw new ZenjectException($"Cannot instantiate '{type.FullName}': it is abstract, an interface or a component");
            }
            // Null extra arguments are dropped here, where Zenject rejects a null in the argument
            // list because it cannot tell its type. Arguments still left in the list after the
            // constructor and member injection are also discarded without error, where Zenject
            // throws for unnecessary parameters.
            var args = extraArgs.Where(a => a != null).ToList();
            var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)))
                ?? constructors.Where(c => c.IsPublic).OrderBy(c => c.GetParameters().Length).FirstOrDefault();
            if (constructor == null)
            {
                throw new ZenjectException($"Cannot instantiate '{type.FullName}': no public constructor");
            }
            var values = constructor.GetParameters()
                .Select(p => ParameterValue(p, args, type)).ToArray();
            var instance = constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, values, null);
            InjectMembers(instance, args);
            return instance;
        }

        public void Inject(object injectable)
        {
            InjectMembers(injectable, new List<object>());
        }

        /// <summary>
        /// Nulls and unused extra arguments are dropped without error here as in Instantiate,
        /// unlike Zenject, which rejects both.
        /// </summary>
        public void Inject(object injectable, IEnumerable<object> extraArgs)
        {
            InjectMembers(injectable, extraArgs.Where(a => a != null).ToList());
        }

        /// <summary>
        /// Injects every MonoBehaviour of the object and its descendants, inactive ones too.
        /// </summary>
        public void InjectGameObject(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Inject(behaviour);
            }
        }

        public void QueueForInject(object instance)
        {
            _injectQueue.Add(instance);
        }

        /// <summary>
        /// Injects the queued objects once each, then creates the non-lazy bindings.
        /// </summary>
        internal void ResolveRoots()
        {
            var queued = _injectQueue.Distinct(ReferenceEqualityComparer.Instance).ToList();
            _injectQueue.Clear();
            foreach (var instance in queued)
            {
                Inject(instance);
            }
            foreach (var binding in _bindings.Where(b => b.NonLazy).ToList())
            {
                GetInstance(binding);
            }
        }

        private object Resolve(Type type, object id)
        {
            if (!TryFind(type, id, out var value))
            {
                throw new ZenjectException($"Unable to resolve {Describe(type, id)}: no binding found");
            }
            return value;
        }

        private bool TryFind(Type type, object id, out object value)
        {
            var matches = _bindings.Where(b => b.Contracts.Contains(type) && Equals(b.Id, id)).ToList();
            if (matches.Count > 1)
            {
                throw new ZenjectException($"Found {matches.Count} bindings for {Describe(type, id)} while expecting one");
            }
            value = matches.Count == 1 ? GetInstance(matches[0]) : null;
            return matches.Count == 1;
        }

        private object GetInstance(Binding binding)
        {
            if (binding.HasInstance)
            {
                return binding.Instance;
            }
            if (binding.Concrete == null)
            {
                throw new ZenjectException($"Binding of '{string.Join(", ", binding.Contracts)}' has no concrete type");
            }
            if (binding.Scope == BindScope.Single && _singles.TryGetValue(binding.Concrete, out var single))
            {
                return single;
            }
            if (binding.Scope == BindScope.Cached && binding.Cached != null)
            {
                return binding.Cached;
            }
            if (!_building.Add(binding))
            {
                throw new ZenjectException($"Circular dependency while creating '{binding.Concrete.FullName}'");
            }
            object instance;
            try
            {
                instance = Instantiate(binding.Concrete, Array.Empty<object>());
            }
            finally
            {
                _building.Remove(binding);
            }
            if (binding.Scope == BindScope.Single)
            {
                _singles[binding.Concrete] = instance;
            }
            else if (binding.Scope == BindScope.Cached)
            {
                binding.Cached = instance;
            }
            return instance;
        }

        private void InjectMembers(object target, List<object> args)
        {
            var chain = new List<Type>();
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                chain.Insert(0, type);
            }
            foreach (var type in chain)
            {
                foreach (var field in type.GetFields(MemberFlags))
                {
                    var attribute = field.GetCustomAttribute<InjectAttribute>();
                    if (attribute != null && TryValue(field.FieldType, attribute, args, false, type, out var value))
                    {
                        field.SetValue(target, value);
                    }
                }
                foreach (var property in type.GetProperties(MemberFlags))
                {
                    var attribute = property.GetCustomAttribute<InjectAttribute>();
                    if (attribute != null && TryValue(property.PropertyType, attribute, args, false, type, out var value))
                    {
                        property.SetValue(target, value);
                    }
                }
            }
            foreach (var type in chain)
            {
                foreach (var method in type.GetMethods(MemberFlags).Where(m => m.IsDefined(typeof(InjectAttribute))))
                {
                    var values = method.GetParameters().Select(p => ParameterValue(p, args, type)).ToArray();
                    method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, values, null);
                }
            }
        }

        private object ParameterValue(ParameterInfo parameter, List<object> args, Type owner)
        {
            var type = parameter.ParameterType;
            if (TryValue(type, parameter.GetCustomAttribute<InjectAttribute>(), args, parameter.HasDefaultValue, owner, out var value))
            {
                return value;
            }
            if (parameter.HasDefaultValue)
            {
                return parameter.DefaultValue;
            }
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        private bool TryValue(Type type, InjectAttribute attribute, List<object> args, bool optional, Type owner, out object value)
        {
            var index = args.FindIndex(type.IsInstanceOfType);
            if (index >= 0)
            {
                value = args[index];
                args.RemoveAt(index);
                return true;
            }
            if (TryFind(type, attribute?.Id, out value))
            {
                return true;
            }
            if (optional || attribute?.Optional == true)
            {
                return false;
            }
            throw new ZenjectException($"Unable to resolve {Describe(type, attribute?.Id)} while injecting '{owner.FullName}'");
        }

        private static string Describe(Type type, object id)
        {
            return id == null ? $"'{type.FullName}'" : $"'{type.FullName}' with id '{id}'";
        }
    }
}
