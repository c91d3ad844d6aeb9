/*
 * Declares the grouping options for archive search.
 */
using System.Net.Sockets;
using System.Xml.Serialization;
using Gardalor.Network;
using GUISDK;
using GUISDK.Controls;
using System.Windows;
using Localization;

namespace Gardalor.GUI.ArchiveSearch
{
    public enum GroupMode
    { 
        ByTracks = 0,
        /// <summary>
        /// Implicitly numbered 1, following ByTracks.
        /// </summary>
        None
    }
}
