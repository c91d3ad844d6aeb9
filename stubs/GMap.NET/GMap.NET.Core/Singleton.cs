// Stand-in for GMap.NET: map control without tile fetching.
using System;

namespace GMap.NET
{
    public class Singleton<T>
        where T : new()
    {
        private static readonly Lazy<T> _instance = new Lazy<T>(() => new T());

        protected Singleton()
        {
        }

        public static T Instance => _instance.Value;
    }
}
