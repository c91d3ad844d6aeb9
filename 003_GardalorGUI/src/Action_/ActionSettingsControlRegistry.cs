using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Gardalor.GUI.Action_
{
    internal class ActionSettingsControlRegistry
    {
        private const BindingFlags DeclaredMembers = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly Dictionary<Type, Type> _controlTypes = new Dictionary<Type, Type>();

        public ActionSettingsControlRegistry(IEnumerable<Type> candidateTypes)
        {
            foreach (var controlType in candidateTypes)
            {
                foreach (RegisterSettingsControlAttribute attribute in controlType.GetCustomAttributes(typeof(RegisterSettingsControlAttribute), false))
                {
                    Type registered;
                    if (!_controlTypes.TryGetValue(attribute.ActionType, out registered) || Fullness(controlType) > Fullness(registered))
                    {
                        _controlTypes[attribute.ActionType] = controlType;
                    }
                }
            }
        }

        public Type FindControlType(Type actionType)
        {
            for (var type = actionType; type != null; type = type.BaseType)
            {
                Type controlType;
                if (_controlTypes.TryGetValue(type, out controlType))
                {
                    return controlType;
                }
            }

            return null;
        }

        public static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        private static int Fullness(Type controlType)
        {
            var size = controlType.GetMethods(DeclaredMembers).Cast<MethodBase>()
                .Concat(controlType.GetConstructors(DeclaredMembers))
                .Select(m => m.GetMethodBody())
                .Where(body => body != null)
                .Sum(body => body.GetILAsByteArray().Length);
            return size + controlType.GetNestedTypes(DeclaredMembers).Sum(nested => Fullness(nested));
        }
    }
}
