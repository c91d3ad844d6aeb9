using System;
using System.Collections.Concurrent;
using System.Linq;

namespace GUISDK
{
    public class ServiceLocator : IServiceRegistrator
    {
        private static readonly ServiceLocator Instance = new ServiceLocator();

        private readonly ConcurrentDictionary<Type, object> _services = new ConcurrentDictionary<Type, object>();

        private readonly ConcurrentDictionary<Type, Type> _implementations = new ConcurrentDictionary<Type, Type>();

        public static ServiceLocator GetInstance()
        {
            return Instance;
        }

        public void RegisterService<T>(T service) where T : class
        {
            _services[typeof(T)] = service ?? throw new ArgumentNullException(nameof(service));
        }

        public void Register<TService, TImplementation>() where TImplementation : class, TService
        {
            _implementations[typeof(TService)] = typeof(TImplementation);
        }

        public T GetService<T>() where T : class
        {
            return (T)GetService(typeof(T)) ?? throw new InvalidOperationException($"No service of type {typeof(T).FullName} is registered.");
        }

        /// <summary>
        /// A registered instance, or one made once of the registered implementation: its longest constructor
        /// without value-type parameters gets the services of its parameter types, null where none is registered.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (_services.TryGetValue(serviceType, out var service))
                return service;

            if (!_implementations.TryGetValue(serviceType, out var implementationType))
                return null;

            var constructor = implementationType.GetConstructors()
                .Where(candidate => candidate.GetParameters().All(parameter => !parameter.ParameterType.IsValueType))
                .OrderByDescending(candidate => candidate.GetParameters().Length)
                .First();
            var arguments = constructor.GetParameters().Select(parameter => GetService(parameter.ParameterType)).ToArray();
            return _services.GetOrAdd(serviceType, constructor.Invoke(arguments));
        }
    }
}
