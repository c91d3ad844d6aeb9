using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace GUISDK.Helpers
{
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        protected BaseViewModel()
        {
            InjectableFieldAttribute.InjectFields(this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected T NotifyPropertyGet<T>(Expression<Func<T>> property)
        {
            var name = GetPropertyName(property);
            lock (_values)
            {
                return _values.TryGetValue(name, out var value) ? (T)value : default(T);
            }
        }

        protected void NotifyPropertySet<T>(Expression<Func<T>> property, T value)
        {
            var name = GetPropertyName(property);
            lock (_values)
            {
                var oldValue = _values.TryGetValue(name, out var stored) ? (T)stored : default(T);
                _values[name] = value;
                if (EqualityComparer<T>.Default.Equals(oldValue, value))
                    return;
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            if (property == null)
                throw new ArgumentNullException(nameof(property));

            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            if (body is MemberExpression member)
                return member.Member.Name;

            throw new ArgumentException("The expression must name a property, as in () => Property.", nameof(property));
        }
    }
}
