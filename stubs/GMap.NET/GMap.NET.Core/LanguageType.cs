// Stand-in for GMap.NET: map control without tile fetching.
namespace GMap.NET
{
    public enum LanguageType
    {
        English,
        French,
        Polish,
        Russian,
        Slovak,
        Spanish,
        Turkish
    }
}
