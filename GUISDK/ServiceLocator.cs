using System;
using System.Collections.Concurrent;

namespace GUISDK
{
    public class ServiceLocator
    {
        private static readonly ServiceLocator Instance = new ServiceLocator();

        private readonly ConcurrentDictionary<Type, object> _services = new ConcurrentDictionary<Type, object>();

        public static ServiceLocator GetInstance()
        {
            return Instance;
        }

        public void RegisterService<T>(T service) where T : class
        {
            _services[typeof(T)] = service ?? throw new ArgumentNullException(nameof(service));
        }

        public T GetService<T>() where T : class
        {
            if (_services.TryGetValue(typeof(T), out var service))
                return (T)service;

            throw new InvalidOperationException($"No service of type {typeof(T).FullName} is registered.");
        }
    }
}
