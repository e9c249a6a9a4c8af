// The static resolver of XLabs.Ioc: it hands every call to the resolver that was set.
using System;

namespace XLabs.Ioc
{
    public static class Resolver
    {
        static IResolver resolver;

        public static void SetResolver(IResolver resolver)
        {
            Resolver.resolver = resolver ?? throw new ArgumentNullException(nameof(resolver));
        }

        public static T Resolve<T>() where T : class
        {
            return Current.Resolve<T>();
        }

        public static object Resolve(Type type)
        {
            return Current.Resolve(type);
        }

        static IResolver Current => resolver ?? throw new InvalidOperationException("The resolver has not been set.");
    }
}
