using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace GUISDK
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class InjectableFieldAttribute : Attribute
    {
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> InjectableFields = new ConcurrentDictionary<Type, FieldInfo[]>();

        public static Func<Type, object> ServiceResolver { get; set; }

        public static void InjectFields(object target)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target));

            var fields = InjectableFields.GetOrAdd(target.GetType(), FindInjectableFields);
            if (fields.Length == 0)
                return;

            var resolver = ServiceResolver;
            foreach (var field in fields)
            {
                var service = resolver?.Invoke(field.FieldType);
                if (service == null)
                {
                    throw new InvalidOperationException(
                        $"No service of type {field.FieldType.FullName} for the injectable field {field.DeclaringType?.FullName}.{field.Name}.");
                }
                field.SetValue(target, service);
            }
        }

        private static FieldInfo[] FindInjectableFields(Type type)
        {
            var fields = new List<FieldInfo>();
            for (var current = type; current != null; current = current.BaseType)
            {
                foreach (var field in current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(InjectableFieldAttribute), false))
                        fields.Add(field);
                }
            }
            return fields.ToArray();
        }
    }
}
