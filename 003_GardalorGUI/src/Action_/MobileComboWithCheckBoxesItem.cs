/*
 * A plain item with a title that the constructor sets and that stays settable, plus separate
 * selected and enabled flags.
 */
namespace Gardalor.GUI.Action_
{
    public class MobileComboWithCheckBoxesItem
    {
        public MobileComboWithCheckBoxesItem(string n)
        {
            Title = n;
        }

        public string Title { get; set; }
        public bool IsSelected { get; set; }
        public bool IsEnabled { get; set; }
    } 
}
