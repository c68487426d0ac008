// Stand-in for MvvmCross's IoC container (MvvmCross is not served here): register by type, as a
// singleton or a lazy singleton, resolve, and construct with constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        /// <summary>
        /// A container exists here as soon as the class is first used, with no setup step;
        /// MvvmCross's provider only exists once the app's setup has created it.
        /// </summary>
        public static IMvxIoCProvider IoCProvider { get; set; } = new MvxIoCContainer();
    }
}

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        T Resolve<T>() where T : class;
        bool TryResolve<T>(out T resolved) where T : class;
        T IoCConstruct<T>() where T : class;
        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;
        void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class;
        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        void LazyConstructAndRegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class;
    }

    public static class MvxIoCProviderExtensions
    {
        public static void RegisterType<TType>(this IMvxIoCProvider provider) where TType : class =>
            provider.RegisterType<TType, TType>();
    }

    /// <summary>
    /// A type registration makes a new object on each resolve; a singleton is one object; a lazy
    /// singleton is built on its first resolve.
    /// </summary>
    public class MvxIoCContainer : IMvxIoCProvider
    {
        private readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();
        private readonly object _lock = new object();

        /// <summary>
        /// An unregistered type, like a constructor that cannot be filled, throws
        /// InvalidOperationException here, where MvvmCross's container throws its own
        /// MvxIoCResolveException.
        /// </summary>
        public T Resolve<T>() where T : class =>
            TryResolve(typeof(T), out var resolved)
                ? (T)resolved
                : throw new InvalidOperationException($"No registration for {typeof(T).FullName}");

        public bool TryResolve<T>(out T resolved) where T : class
        {
            var found = TryResolve(typeof(T), out var value);
            resolved = (T)value;
            return found;
        }

        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom =>
            Register(typeof(TFrom), () => IoCConstruct(typeof(TTo)));

        public void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class =>
            Register(typeof(TInterface), () => instance);

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface =>
            LazyConstructAndRegisterSingleton<TInterface>(() => (TInterface)IoCConstruct(typeof(TType)));

        public void LazyConstructAndRegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
        {
            var lazy = new Lazy<TInterface>(constructor);
            Register(typeof(TInterface), () => lazy.Value);
        }

        private void Register(Type type, Func<object> resolver)
        {
            lock (_lock) _resolvers[type] = resolver;
        }

        private bool TryResolve(Type type, out object resolved)
        {
            Func<object> resolver;
            lock (_lock) _resolvers.TryGetValue(type, out resolver);
            resolved = resolver?.Invoke();
            return resolver != null;
        }

        /// <summary>
        /// Uses the public constructor with the most parameters that the container can fill.
        /// </summary>
        private object IoCConstruct(Type type)
        {
            foreach (var constructor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var parameters = constructor.GetParameters();
                var arguments = new object[parameters.Length];
                var filled = true;
                for (var i = 0; i < parameters.Length && filled; i++)
                {
                    if (TryResolve(parameters[i].ParameterType, out arguments[i])) continue;
                    if (parameters[i].HasDefaultValue) arguments[i] = parameters[i].DefaultValue;
                    else filled = false;
                }
                if (filled) return constructor.Invoke(arguments);
            }
            throw new InvalidOperationException($"No constructor of {type.FullName} can be filled from the container");
        }
    }
}
