using System;
using System.Collections.Generic;

namespace XLabs.Ioc
{
    /// <summary>
    /// A facade for the service container used internally by the system.&gt;
    /// </summary>
    public interface IDependencyContainer
    {
        /// <summary>
        /// This interface only registers; lookups go through the returned IResolver. Every
        /// registration method returns the container, so calls can be chained.
        /// </summary>
        IResolver GetResolver();
        /// <summary>
        /// Registers the specified instance as a singleton instance.
        /// </summary>
        /// <typeparam name="T">The type to register.</typeparam>
        /// <param name="instance">The instance.</param>
        /// <returns>The dependency container for call chaining.</returns>
        IDependencyContainer Register<T>(T instance) where T : class;

        /// <summary>
        /// Registers an implementation of a class to resolve as a singleton.
        /// </summary>
        /// <typeparam name="T">The type to resolve.</typeparam>
        /// <typeparam name="TImpl">The registered type.</typeparam>
        /// <returns>The dependency container for call chaining.</returns>
        IDependencyContainer Register<T, TImpl>()
            where T : class
            where TImpl : class, T;

        /// <summary>
        /// RegisterSingle has the same constraints as Register&lt;T, TImpl&gt;. TImpl must be a
        /// class assignable to T, and the compiler checks this at the call site. The Type-based
        /// Register overloads get no such check and fail only when used.
        /// </summary>
        IDependencyContainer RegisterSingle<T, TImpl>()
            where T : class
            where TImpl : class, T;

        /// <summary>
        /// Resgisters a class to resolve.
        /// </summary>
        /// <param name="type">The type to resolve.</param>
        /// <returns>The dependency container for call chaining.</returns>
        IDependencyContainer Register<T>(Type type) where T : class;

        /// <summary>
        /// Resgisters a class to resolve.
        /// </summary>
        /// <param name="type">The type to resolve.</param>
        /// <returns>The dependency container for call chaining.</returns>
        IDependencyContainer Register(Type type, Type impl);

        /// <summary>
        /// Registers the specified fn3nction as a resolver for the specified type.
        /// </summary>
        /// <typeparam name="T">The type to resolve.</typeparam>
        /// <param name="func">The resolver function.</param>
        /// <returns>The dependency container for call chaining.</returns>
        IDependencyContainer Register<T>(Func<IResolver, T> func) where T : class;
    }


    /// <summary>
    /// What Resolve returns for a type with no registration depends on the implementation. Call
    /// IsRegistered first when a registration may be absent. The generic members accept reference
    /// types only; the Type overloads take any type.
    /// </summary>
    public interface IResolver
    {

        /// <summary>
        /// Returns a registered instance of the parameter.
        /// </summary>
        /// <typeparam name="T">The local type.</typeparam>
        /// <returns>The registered instance of type.</returns>
        T Resolve<T>() where T : class;


        /// <summary>
        /// Returns a registered instance of the parameter.
        /// </summary>
        /// <param name="type">The local type.</param>
        /// <returns>The registered instance of type.</returns>
        Object Resolve(Type type);

        /// <summary>
        /// Returns all registered instances of type T.
        /// </summary>
        /// <typeparam name="T">The specified type.</typeparam>
        /// <returns>A list of registered instances.</returns>
        IEnumerable<T> ResolveAll<T>() where T : class;

        /// <summary>
        /// Returns all registered instances of type.
        /// </summary>
        /// <param name="type">The specified type.</param>
        /// <returns>A list of registered instances.</returns>
        IEnumerable<object> ResolveAll(Type type);

        /// <summary>
        /// Determine if a type is registered or not.
        /// </summary>
        /// <param name="type">The specified type to check.</param>
        /// <returns>true if the type is registered; otherwise false.</returns>
        bool IsRegistered(Type type);

        /// <summary>
        /// Determine if a type is registered or not.
        /// </summary>
        /// <typeparam name="T">The specified type to check.</typeparam>
        /// <returns>true if the type is registered; otherwise false.</returns>
        bool IsRegistered<T>() where T : class;
    }
}
