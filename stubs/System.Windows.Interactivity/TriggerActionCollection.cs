// Stand-in for the System.Windows.Interactivity library: the actions that one trigger invokes.
namespace System.Windows.Interactivity
{
    public sealed class TriggerActionCollection : AttachableCollection<TriggerAction>
    {
        internal TriggerActionCollection()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return new TriggerActionCollection();
        }
    }
}
