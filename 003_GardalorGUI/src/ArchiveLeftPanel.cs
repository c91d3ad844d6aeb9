using System.Windows.Controls;

namespace Gardalor.GUI
{
    /// <summary>
    /// The archive's left side panel: while the keyboard focus is within it, the archive grid leaves keys to it.
    /// </summary>
    public class ArchiveLeftPanel : UserControl
    {
    }
}
