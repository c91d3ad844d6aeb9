using System;

namespace Gardalor
{
    [Serializable]
    public struct PercentageF
    {
        public PercentageF(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public override string ToString()
        {
            return $"{Value}%";
        }
    }
}
