// Stand-in for the System.Windows.Interactivity library: the triggers of one element, the value
// of Interaction.Triggers.
namespace System.Windows.Interactivity
{
    public sealed class TriggerCollection : AttachableCollection<TriggerBase>
    {
        internal TriggerCollection()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return new TriggerCollection();
        }
    }
}
