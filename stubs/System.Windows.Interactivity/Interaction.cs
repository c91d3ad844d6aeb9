// Stand-in for the System.Windows.Interactivity library: the Interaction.Behaviors and
// Interaction.Triggers attached collections. Each is made on first read, kept in a hidden
// attached property of the element (which gives its items the element's data context and names)
// and attached to that element.
namespace System.Windows.Interactivity
{
    public static class Interaction
    {
        private static readonly DependencyProperty ShadowBehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction),
                new FrameworkPropertyMetadata(null, OnCollectionChanged));

        private static readonly DependencyProperty ShadowTriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction),
                new FrameworkPropertyMetadata(null, OnCollectionChanged));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            return GetCollection(obj, ShadowBehaviorsProperty, () => new BehaviorCollection());
        }

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            return GetCollection(obj, ShadowTriggersProperty, () => new TriggerCollection());
        }

        private static T GetCollection<T>(DependencyObject obj, DependencyProperty property, Func<T> create)
            where T : DependencyObject
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            T collection = (T)obj.GetValue(property);
            if (collection == null)
            {
                collection = create();
                obj.SetValue(property, collection);
            }

            return collection;
        }

        private static void OnCollectionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is IAttachedObject oldCollection && oldCollection.AssociatedObject != null)
            {
                oldCollection.Detach();
            }

            if (e.NewValue is IAttachedObject newCollection)
            {
                newCollection.Attach(obj);
            }
        }
    }
}
