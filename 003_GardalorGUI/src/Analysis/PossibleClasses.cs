namespace Gardalor.Analysis
{
    public enum PossibleClasses
    {
        Unknown = 0,
        Undefined = Unknown,
        Human = 1,
        HUMAN = Human,
        Vehicle = 2,
        Car = Vehicle,
        Motion = 3,
        Prohibited = 4,
        Face = 5,
        Bag = 6,
        Animal = 7
    }
}
