using System.Windows.Controls;

namespace GUISDK
{
    /// <summary>
    /// A group box of the SDK's look; it behaves as a plain group box.
    /// </summary>
    public class ImprovedGroupBox : GroupBox
    {
    }
}
