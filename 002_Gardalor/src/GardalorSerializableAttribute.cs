using System;

namespace Gardalor
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum, Inherited = false)]
    public class GardalorSerializableAttribute : Attribute
    {
    }
}
