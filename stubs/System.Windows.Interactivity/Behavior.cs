// Stand-in for the System.Windows.Interactivity library: the base of behaviours, objects that
// are attached to one element and add to what it does in OnAttached, undone in OnDetaching.
namespace System.Windows.Interactivity
{
    public abstract class Behavior : AttachableObject
    {
        private readonly Type _associatedType;

        internal Behavior(Type associatedType)
            : base("behavior")
        {
            _associatedType = associatedType;
        }

        private protected override void VerifyCanAttach(DependencyObject dependencyObject)
        {
            if (dependencyObject != null && !_associatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException(string.Format("{0} can only be attached to a {1}, not to a {2}.",
                    GetType().Name, _associatedType.Name, dependencyObject.GetType().Name));
            }
        }
    }
}
