// Stand-in for the System.Windows.Interactivity library: the behaviours of one element, the
// value of Interaction.Behaviors.
namespace System.Windows.Interactivity
{
    public sealed class BehaviorCollection : AttachableCollection<Behavior>
    {
        internal BehaviorCollection()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection();
        }
    }
}
