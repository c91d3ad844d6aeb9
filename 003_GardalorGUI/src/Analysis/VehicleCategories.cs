namespace Gardalor.Analysis
{
    public enum VehicleCategories
    {
        Car,
        Truck,
        Bus,
        Bike
    }
}
