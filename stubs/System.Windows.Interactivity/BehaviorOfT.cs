// Stand-in for the System.Windows.Interactivity library: a behaviour for elements of type T,
// whose AssociatedObject is typed.
namespace System.Windows.Interactivity
{
    public abstract class Behavior<T> : Behavior
        where T : DependencyObject
    {
        protected Behavior()
            : base(typeof(T))
        {
        }

        protected new T AssociatedObject
        {
            get
            {
                return (T)base.AssociatedObject;
            }
        }
    }
}
