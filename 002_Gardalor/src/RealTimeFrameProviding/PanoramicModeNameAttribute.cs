/*
 * Attaches a panorama mode name to a class: the base attribute keeps the given string in Name, and
 * the localized variant only hands its string to the base. Since the localized one derives from
 * the base, a reflection query for the base type also returns it.
 */
using System;

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>
    /// Атрибут режима панорамы, который содержит произвольное себе имя.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class PanoramicModeNameAttribute : Attribute
    {
        /// <summary>
        /// Произвольное имя режима панорамы.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="name">
        /// Имя режима панорамы.
        /// </param>
        public PanoramicModeNameAttribute(string name)
	{
	    // Kept as given with no check, so null or empty is stored too; the public setter can
	    // replace it later.
	    Name = name;
	}
    }
    
    /// <summary>
    /// Атрибут режима панорамы, который содержит локализованное название режима.
    /// </summary>
    public class PanoramicModeLocalizedNameAttribute : PanoramicModeNameAttribute
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="name">
        /// Локализованное имя режима панорамы.
        /// </param>
        public PanoramicModeLocalizedNameAttribute(string name) : base(name)
	{}
    }
}
