using System.Windows;
using System.Windows.Automation.Peers;

namespace GUISDK
{
    public class CustomAutomationPeer : FrameworkElementAutomationPeer
    {
        private readonly AutomationControlType _controlType;
        private readonly string _name;

        public CustomAutomationPeer(FrameworkElement owner, AutomationControlType controlType, string name)
            : base(owner)
        {
            _controlType = controlType;
            _name = name ?? string.Empty;
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return _controlType;
        }

        protected override string GetNameCore()
        {
            return string.IsNullOrEmpty(_name) ? base.GetNameCore() : _name;
        }

        protected override string GetClassNameCore()
        {
            return Owner.GetType().Name;
        }
    }
}
