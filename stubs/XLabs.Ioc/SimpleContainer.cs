// The container of XLabs.Ioc: registrations by type, constructor injection, and unregistered concrete classes built on demand.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace XLabs.Ioc
{
    public class SimpleContainer : IDependencyContainer, IResolver
    {
        readonly Dictionary<Type, List<Func<object>>> registrations = new Dictionary<Type, List<Func<object>>>();

        [ThreadStatic]
        static HashSet<Type> creating;

        public SimpleContainer()
        {
            Register<IDependencyContainer>(this);
            Register<IResolver>(this);
        }

        public IResolver GetResolver()
        {
            return this;
        }

        public IDependencyContainer Register<T>(T instance) where T : class
        {
            return Add(typeof(T), () => instance);
        }

        public IDependencyContainer Register<T, TImpl>() where T : class where TImpl : class, T
        {
            return Register(typeof(T), typeof(TImpl));
        }

        public IDependencyContainer RegisterSingle<T, TImpl>() where T : class where TImpl : class, T
        {
            object gate = new object();
            object instance = null;
            return Add(typeof(T), () =>
            {
                lock (gate)
                    return instance ??= Create(typeof(TImpl));
            });
        }

        public IDependencyContainer Register<T>(Type type) where T : class
        {
            return Register(typeof(T), type);
        }

        public IDependencyContainer Register(Type type, Type impl)
        {
            if (!type.IsAssignableFrom(impl))
                throw new ArgumentException($"{impl} does not implement {type}.", nameof(impl));
            return Add(type, () => Create(impl));
        }

        public IDependencyContainer Register<T>(Func<IResolver, T> func) where T : class
        {
            return Add(typeof(T), () => func(this));
        }

        public T Resolve<T>() where T : class
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type type)
        {
            Func<object> factory;
            lock (registrations)
                factory = registrations.TryGetValue(type, out var list) ? list[list.Count - 1] : null;
            if (factory != null)
                return factory();
            return CanResolve(type, new HashSet<Type>()) ? Create(type) : null;
        }

        public IEnumerable<T> ResolveAll<T>() where T : class
        {
            return ResolveAll(typeof(T)).Cast<T>().ToArray();
        }

        public IEnumerable<object> ResolveAll(Type type)
        {
            Func<object>[] factories;
            lock (registrations)
                factories = registrations.TryGetValue(type, out var list) ? list.ToArray() : Array.Empty<Func<object>>();
            return factories.Select(f => f()).ToArray();
        }

        public bool IsRegistered(Type type)
        {
            lock (registrations)
                return registrations.ContainsKey(type);
        }

        public bool IsRegistered<T>() where T : class
        {
            return IsRegistered(typeof(T));
        }

        IDependencyContainer Add(Type type, Func<object> factory)
        {
            lock (registrations)
            {
                if (!registrations.TryGetValue(type, out var list))
                    registrations[type] = list = new List<Func<object>>();
                list.Add(factory);
            }
            return this;
        }

        object Create(Type type)
        {
            creating ??= new HashSet<Type>();
            if (!creating.Add(type))
                throw new InvalidOperationException($"Circular dependency while creating {type}.");
            try
            {
                ConstructorInfo constructor = FindConstructor(type, new HashSet<Type> { type })
                    ?? throw new InvalidOperationException($"{type} has no public constructor whose parameters can be resolved.");
                object[] args = constructor.GetParameters()
                    .Select(p => IsRegistered(p.ParameterType) || CanResolve(p.ParameterType, new HashSet<Type> { type }) ? Resolve(p.ParameterType) : p.DefaultValue)
                    .ToArray();
                return constructor.Invoke(args);
            }
            finally
            {
                creating.Remove(type);
            }
        }

        ConstructorInfo FindConstructor(Type type, HashSet<Type> chain)
        {
            return type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => p.HasDefaultValue || IsRegistered(p.ParameterType) || CanResolve(p.ParameterType, chain)));
        }

        bool CanResolve(Type type, HashSet<Type> chain)
        {
            if (IsRegistered(type))
                return true;
            if (!type.IsClass || type.IsAbstract || type.IsArray || type == typeof(string) || typeof(Delegate).IsAssignableFrom(type) || type.ContainsGenericParameters)
                return false;
            if (!chain.Add(type))
                return false;
            try
            {
                return FindConstructor(type, chain) != null;
            }
            finally
            {
                chain.Remove(type);
            }
        }
    }
}
