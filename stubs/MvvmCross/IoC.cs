// Stands in for MvvmCross's IoC (Mvx.IoCProvider, MvxIoCProvider, creatable-type registration): constructor injection and singletons.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Exceptions;
using MvvmCross.IoC;

namespace MvvmCross
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }

    public static class Mvx
    {
        /// <summary>
        /// This property is settable and starts with a provider already made in this stub, whereas
        /// in MvvmCross it is read-only and stays null until a provider is initialised.
        /// </summary>
        public static IMvxIoCProvider IoCProvider { get; set; } = new MvxIoCProvider();
    }
}

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        void RegisterType<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        void RegisterType(Type interfaceType, Type type);
        void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class;
        void RegisterSingleton(Type interfaceType, object instance);
        void LazyConstructAndRegisterSingleton(Type interfaceType, Type type);
        void LazyConstructAndRegisterSingleton(Type interfaceType, Func<object> constructor);
        bool CanResolve<T>() where T : class;
        bool CanResolve(Type type);
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        object IoCConstruct(Type type);
    }

    public class MvxIoCProvider : IMvxIoCProvider
    {
        private readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();
        private readonly object _lock = new object();

        public void RegisterType<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => RegisterType(typeof(TInterface), typeof(TType));

        public void RegisterType(Type interfaceType, Type type) => Set(interfaceType, () => IoCConstruct(type));

        public void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
            => RegisterSingleton(typeof(TInterface), instance);

        public void RegisterSingleton(Type interfaceType, object instance) => Set(interfaceType, () => instance);

        public void LazyConstructAndRegisterSingleton(Type interfaceType, Type type)
            => Set(interfaceType, Lazy(() => IoCConstruct(type)));

        public void LazyConstructAndRegisterSingleton(Type interfaceType, Func<object> constructor)
            => Set(interfaceType, Lazy(constructor));

        private Func<object> Lazy(Func<object> create)
        {
            object instance = null;
            return () =>
            {
                lock (_lock)
                {
                    return instance ?? (instance = create());
                }
            };
        }

        private void Set(Type type, Func<object> resolver)
        {
            lock (_lock) _resolvers[type] = resolver;
        }

        public bool CanResolve<T>() where T : class => CanResolve(typeof(T));

        public bool CanResolve(Type type)
        {
            lock (_lock) return _resolvers.ContainsKey(type);
        }

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            Func<object> resolver;
            lock (_lock)
            {
                if (!_resolvers.TryGetValue(type, out resolver))
                    throw new MvxIoCResolveException("Failed to resolve type " + type.FullName);
            }
            return resolver();
        }

        /// <summary>Builds the type through its constructor with the most parameters that can all be resolved.</summary>
        public object IoCConstruct(Type type)
        {
            var constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType) || p.IsOptional));
            if (constructor == null)
                throw new MvxIoCResolveException("No constructor of " + type.FullName + " can be resolved");
            var arguments = constructor.GetParameters()
                .Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue).ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e)
            {
                throw new MvxIoCResolveException("Failed to construct " + type.FullName + ": " + e.InnerException, e.InnerException);
            }
        }
    }

    /// <summary>Property injection is not used by the app; the linker hint only constructs it.</summary>
    public class MvxPropertyInjector
    {
    }

    public class MvxIoCResolveException : MvxException
    {
        public MvxIoCResolveException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class ServiceTypeAndImplementationTypePair
    {
        public ServiceTypeAndImplementationTypePair(List<Type> serviceTypes, Type implementationType)
        {
            ServiceTypes = serviceTypes;
            ImplementationType = implementationType;
        }
        public List<Type> ServiceTypes { get; }
        public Type ImplementationType { get; }
    }

    public static class MvxTypeExtensions
    {
        public static IEnumerable<Type> CreatableTypes(this Assembly assembly)
            => assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructors().Any());

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string suffix)
            => types.Where(t => t.Name.EndsWith(suffix, StringComparison.Ordinal));

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types)
            => types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));

        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            foreach (var pair in pairs)
            {
                if (!pair.ServiceTypes.Any()) continue;
                // One lazily made instance serves every interface of the type.
                object instance = null;
                var gate = new object();
                Func<object> create = () => { lock (gate) return instance ?? (instance = Mvx.IoCProvider.IoCConstruct(pair.ImplementationType)); };
                foreach (var service in pair.ServiceTypes)
                    Mvx.IoCProvider.LazyConstructAndRegisterSingleton(service, create);
            }
        }
    }
}
