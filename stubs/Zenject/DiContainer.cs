// Stand-in for the Zenject dependency-injection library: a small container written from its
// callers. AsSingle bindings of one concrete type share one instance; a contract with several
// bindings resolves only as a list; WhenInjectedInto and WithId narrow a binding; [Inject] and
// [InjectOptional] members are filled, private and inherited ones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }
    }

    public class DiContainer
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly Dictionary<Type, object> _singles = new Dictionary<Type, object>();

        public Binding Bind<TContract>() => Bind(typeof(TContract));

        public Binding Bind(params Type[] contracts)
        {
            var binding = new Binding { Concrete = contracts[0] };
            binding.Contracts.AddRange(contracts);
            _bindings.Add(binding);
            return binding;
        }

        public Binding BindInstance<TContract>(TContract instance)
        {
            var binding = Bind(typeof(TContract));
            binding.Instance = instance;
            binding.HasInstance = true;
            return binding;
        }

        public Binding BindAllInterfaces<T>() => Bind(typeof(T).GetInterfaces());

        public Binding BindAllInterfacesAndSelf<T>() => Bind(new[] { typeof(T) }.Concat(typeof(T).GetInterfaces()).ToArray());

        public Binding BindIFactory<P1, P2, TProduct>() => Bind(typeof(IFactory<P1, P2, TProduct>));

        public Binding BindFactory<TProduct, TFactory>() => BindFactory(typeof(TFactory), typeof(TProduct));
        /// <summary>
        /// The parameter types P1 to P3 are ignored, and factory arguments are matched to
        /// constructor parameters and [Inject] members by their runtime types.
        /// </summary>
        public Binding BindFactory<P1, TProduct, TFactory>() => BindFactory(typeof(TFactory), typeof(TProduct));
        public Binding BindFactory<P1, P2, P3, TProduct, TFactory>() => BindFactory(typeof(TFactory), typeof(TProduct));

        private Binding BindFactory(Type factory, Type product)
        {
            var binding = Bind(factory);
            binding.Product = product;
            return binding;
        }

        public T Resolve<T>() => (T)Resolve(typeof(T), null, null, false);

        public List<T> ResolveAll<T>() => ResolveAll(typeof(T), null, null).Cast<T>().ToList();

        /// <summary>
        /// Arguments that no constructor parameter or injected member takes are dropped silently,
        /// whereas Zenject throws when passed arguments go unused.
        /// </summary>
        public T Instantiate<T>(params object[] args) => (T)Instantiate(typeof(T), args.ToList());

        public void Inject(object target) => Inject(target, new List<object>());

        private IEnumerable<Binding> Matches(Type contract, object id, object target)
        {
            return _bindings.Where(b => b.Contracts.Contains(contract) && Equals(b.Id, id)
                && (b.Target == null || b.Target.IsInstanceOfType(target))).ToList();
        }

        private IEnumerable<object> ResolveAll(Type contract, object id, object target)
        {
            return Matches(contract, id, target).Select(b => Provide(b, new List<object>())).ToList();
        }

        private object Resolve(Type contract, object id, object target, bool optional)
        {
            if (contract == typeof(DiContainer))
                return this;
            var listed = contract.IsGenericType && contract.GetGenericTypeDefinition() == typeof(List<>);
            if (listed)
            {
                var list = (IList)Activator.CreateInstance(contract);
                foreach (var item in ResolveAll(contract.GetGenericArguments()[0], id, target))
                    list.Add(item);
                return list;
            }
            var matches = Matches(contract, id, target).ToList();
            if (matches.Count == 1)
                return Provide(matches[0], new List<object>());
            if (matches.Count == 0 && optional)
                return null;
            throw new ZenjectException((matches.Count == 0 ? "Unable to resolve " : "Found multiple matches when only one was expected for ")
                + contract.Name + (id == null ? "" : " with id " + id) + (target == null ? "" : " while injecting into " + target.GetType().Name));
        }

        private object Provide(Binding binding, List<object> args)
        {
            if (binding.HasInstance)
                return binding.Instance;
            if (!binding.Single)
                return Create(binding, args);
            if (!_singles.TryGetValue(binding.Concrete, out var instance))
            {
                instance = Create(binding, args);
                _singles[binding.Concrete] = instance;
            }
            return instance;
        }

        private object Create(Binding binding, List<object> args)
        {
            if (binding.Product != null)
            {
                var factory = (IPlaceholderFactory)Instantiate(binding.Concrete, new List<object>());
                factory.Creator = factoryArgs => CreateFromSource(binding, binding.Product, factoryArgs.ToList());
                return factory;
            }
            return CreateFromSource(binding, binding.Concrete, args);
        }

        private object CreateFromSource(Binding binding, Type type, List<object> args)
        {
            GameObject gameObject;
            if (binding.Prefab != null || binding.PrefabResource != null)
                gameObject = Object.Instantiate(binding.Prefab ?? Resources.Load<GameObject>(binding.PrefabResource));
            else if (binding.NewGameObject)
                gameObject = new GameObject(binding.GameObjectName ?? type.Name, type);
            else
                return Instantiate(type, args);

            if (binding.GroupName != null)
            {
                var group = EngineLoop.Find(binding.GroupName) ?? new GameObject(binding.GroupName);
                gameObject.transform.SetParent(group.transform, false);
            }
            var product = gameObject.GetComponentsInChildren<Component>().First(type.IsInstanceOfType);
            Inject(product, args);
            foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>().Where(b => b != product))
                Inject(behaviour);
            return product;
        }

        private object Instantiate(Type type, List<object> args)
        {
            var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)))
                ?? constructors.Where(c => c.IsPublic).OrderBy(c => c.GetParameters().Length).First();
            var parameters = constructor.GetParameters()
                .Select(p => Take(args, p.ParameterType) ?? Resolve(p.ParameterType, null, null, false)).ToArray();
            var instance = constructor.Invoke(parameters);
            Inject(instance, args);
            return instance;
        }

        private void Inject(object target, List<object> args)
        {
            var chain = new List<Type>();
            for (var type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
                chain.Insert(0, type);

            foreach (var type in chain)
            {
                foreach (var field in type.GetFields(Members))
                {
                    var inject = field.GetCustomAttribute<InjectAttribute>();
                    if (inject != null)
                        field.SetValue(target, Value(field.FieldType, inject, target, args));
                }
                foreach (var property in type.GetProperties(Members))
                {
                    var inject = property.GetCustomAttribute<InjectAttribute>();
                    if (inject != null)
                        property.SetValue(target, Value(property.PropertyType, inject, target, args));
                }
            }
            foreach (var type in chain)
            {
                foreach (var method in type.GetMethods(Members).Where(m => m.IsDefined(typeof(InjectAttribute))))
                {
                    var parameters = method.GetParameters()
                        .Select(p => Value(p.ParameterType, p.GetCustomAttribute<InjectAttribute>() ?? new InjectAttribute(), target, args)).ToArray();
                    method.Invoke(target, parameters);
                }
            }
        }

        private object Value(Type type, InjectAttribute inject, object target, List<object> args)
        {
            return Take(args, type) ?? Resolve(type, inject.Id, target, inject.Optional);
        }

        private static object Take(List<object> args, Type type)
        {
            var index = args.FindIndex(type.IsInstanceOfType);
            if (index < 0)
                return null;
            var value = args[index];
            args.RemoveAt(index);
            return value;
        }
    }

    /// <summary>
    /// One binding: its contracts, where its instances come from and when it applies.
    /// </summary>
    public class Binding
    {
        internal readonly List<Type> Contracts = new List<Type>();
        internal Type Concrete;
        internal Type Product;
        internal object Instance;
        internal bool HasInstance;
        internal bool Single;
        internal object Id;
        internal Type Target;
        internal GameObject Prefab;
        internal string PrefabResource;
        internal bool NewGameObject;
        internal string GameObjectName;
        internal string GroupName;

        public Binding To<TConcrete>()
        {
            Concrete = typeof(TConcrete);
            return this;
        }

        public Binding FromFactory<TFactory>() => To<TFactory>();

        public Binding FromPrefab(GameObject prefab)
        {
            Prefab = prefab;
            return this;
        }

        public Binding FromPrefabResource(string path)
        {
            PrefabResource = path;
            return this;
        }

        public Binding FromGameObject()
        {
            NewGameObject = true;
            return this;
        }

        public Binding WithGameObjectName(string name)
        {
            GameObjectName = name;
            return this;
        }

        public Binding UnderTransformGroup(string name)
        {
            GroupName = name;
            return this;
        }

        public Binding AsSingle()
        {
            Single = true;
            return this;
        }

        public Binding WithId(object id)
        {
            Id = id;
            return this;
        }

        public Binding WhenInjectedInto<T>()
        {
            Target = typeof(T);
            return this;
        }
    }
}
