using System;

namespace Gardalor.GUI
{
    [Serializable]
    [GardalorSerializable]
    public class ParameterWithChangeHandler<T>
    {
        private T _value;

        public T GetValue()
        {
            return _value;
        }
    }
}
