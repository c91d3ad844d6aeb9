// Stand-in for GMap.NET: map control without tile fetching.
using System;

namespace GMap.NET.MapProviders
{
    /// <summary>
    /// A named base layer. Nothing is downloaded: the provider only tells which layer is chosen.
    /// </summary>
    public abstract class GMapProvider
    {
        public static LanguageType Language { get; set; } = LanguageType.English;

        public abstract Guid Id { get; }

        public abstract string Name { get; }

        public override bool Equals(object obj)
        {
            return obj is GMapProvider other && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
