// Stand-in for the System.Windows.Interactivity library: a trigger that invokes its actions when
// the associated element raises the event named by EventName (found by reflection), passing the
// event's arguments to them.
using System.Reflection;

namespace System.Windows.Interactivity
{
    public class EventTrigger : TriggerBase
    {
        public static readonly DependencyProperty EventNameProperty =
            DependencyProperty.Register(nameof(EventName), typeof(string), typeof(EventTrigger),
                new FrameworkPropertyMetadata("Loaded", OnEventNamePropertyChanged));

        private static readonly MethodInfo OnEventMethod =
            typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);

        private EventInfo _subscribedEvent;
        private object _subscribedSource;
        private Delegate _eventHandler;

        public string EventName
        {
            get
            {
                return (string)GetValue(EventNameProperty);
            }
            set
            {
                SetValue(EventNameProperty, value);
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            Subscribe();
        }

        protected override void OnDetaching()
        {
            Unsubscribe();
            base.OnDetaching();
        }

        private static void OnEventNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EventTrigger trigger = (EventTrigger)d;
            trigger.Unsubscribe();
            trigger.Subscribe();
        }

        private void Subscribe()
        {
            object source = AssociatedObject;
            string eventName = EventName;
            if (source == null || string.IsNullOrEmpty(eventName))
            {
                return;
            }

            EventInfo eventInfo = source.GetType().GetEvent(eventName);
            if (eventInfo == null)
            {
                throw new ArgumentException(string.Format("{0} has no public event named {1}.",
                    source.GetType().Name, eventName));
            }

            MethodInfo invoke = eventInfo.EventHandlerType.GetMethod("Invoke");
            ParameterInfo[] parameters = invoke.GetParameters();
            if (invoke.ReturnType != typeof(void) || parameters.Length != 2
                || !typeof(EventArgs).IsAssignableFrom(parameters[1].ParameterType))
            {
                throw new ArgumentException(string.Format("The event {0} does not take (sender, EventArgs) handlers.",
                    eventName));
            }

            _eventHandler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, OnEventMethod);
            eventInfo.AddEventHandler(source, _eventHandler);
            _subscribedEvent = eventInfo;
            _subscribedSource = source;
        }

        private void Unsubscribe()
        {
            if (_subscribedEvent == null)
            {
                return;
            }

            _subscribedEvent.RemoveEventHandler(_subscribedSource, _eventHandler);
            _subscribedEvent = null;
            _subscribedSource = null;
            _eventHandler = null;
        }

        private void OnEvent(object sender, EventArgs e)
        {
            InvokeActions(e);
        }
    }
}
