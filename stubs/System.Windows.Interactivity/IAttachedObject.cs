// Stand-in for the System.Windows.Interactivity library: an object that is attached to one
// element at a time (behaviours, triggers, actions and their collections).
namespace System.Windows.Interactivity
{
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }

        void Attach(DependencyObject dependencyObject);

        void Detach();
    }
}
