namespace Gardalor.Gis
{
    [System.Serializable]
    public struct WorldPoint
    {
        public WorldPoint(double latitude, double longtitude)
        {
            Latitude = latitude;
            Longtitude = longtitude;
        }

        public double Latitude { get; set; }

        public double Longtitude { get; set; }

        public override string ToString()
        {
            return $"{Latitude:0.######}; {Longtitude:0.######}";
        }
    }
}
