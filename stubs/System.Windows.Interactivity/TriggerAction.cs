// Stand-in for the System.Windows.Interactivity library: the base of actions, which a trigger
// invokes with a parameter (for an event trigger, the event's arguments).
namespace System.Windows.Interactivity
{
    public abstract class TriggerAction : AttachableObject
    {
        internal TriggerAction()
            : base("action")
        {
        }

        internal void CallInvoke(object parameter)
        {
            if (AssociatedObject != null)
            {
                Invoke(parameter);
            }
        }

        protected abstract void Invoke(object parameter);
    }
}
