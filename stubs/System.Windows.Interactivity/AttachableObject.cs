// Stand-in for the System.Windows.Interactivity library: the base of behaviours, triggers and
// actions, objects attached to one element at a time, which OnAttached adds to and OnDetaching
// undoes.
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    public abstract class AttachableObject : Animatable, IAttachedObject
    {
        private readonly string _kind;
        private DependencyObject _associatedObject;

        private protected AttachableObject(string kind)
        {
            _kind = kind;
        }

        protected DependencyObject AssociatedObject
        {
            get
            {
                ReadPreamble();
                return _associatedObject;
            }
        }

        DependencyObject IAttachedObject.AssociatedObject
        {
            get
            {
                return AssociatedObject;
            }
        }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == _associatedObject)
            {
                return;
            }

            if (_associatedObject != null)
            {
                throw new InvalidOperationException(string.Format("The {0} is already attached to another element.",
                    _kind));
            }

            VerifyCanAttach(dependencyObject);
            WritePreamble();
            _associatedObject = dependencyObject;
            WritePostscript();
            AttachParts(dependencyObject);
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            WritePreamble();
            _associatedObject = null;
            WritePostscript();
            DetachParts();
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        // Throws when this object may not be attached to the element.
        private protected virtual void VerifyCanAttach(DependencyObject dependencyObject)
        {
        }

        // Attaches what this object holds (a trigger's actions), before OnAttached.
        private protected virtual void AttachParts(DependencyObject dependencyObject)
        {
        }

        // Detaches what this object holds, after the element is let go.
        private protected virtual void DetachParts()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }
}
