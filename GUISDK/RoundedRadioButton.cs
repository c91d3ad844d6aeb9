using System.Windows.Controls;

namespace GUISDK
{
    /// <summary>
    /// A radio button of the SDK's look; it behaves as a plain radio button.
    /// </summary>
    public class RoundedRadioButton : RadioButton
    {
    }
}
