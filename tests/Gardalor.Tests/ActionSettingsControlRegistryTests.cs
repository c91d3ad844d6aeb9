using Gardalor.Action_;
using Gardalor.GUI.Action_;
using Xunit;

namespace Gardalor.Tests
{
    public class ActionSettingsControlRegistryTests
    {
        private class RecAction : IAction
        {
        }

        private class ScheduledRecAction : RecAction
        {
        }

        private class SmsAction : IAction
        {
        }

        [RegisterSettingsControl(typeof(RecAction))]
        private class RecControl
        {
        }

        [RegisterSettingsControl(typeof(SmsAction))]
        private class ShortSmsControl
        {
            public void Show()
            {
            }
        }

        [RegisterSettingsControl(typeof(SmsAction))]
        private class FullSmsControl
        {
            public string Phone { get; set; }

            public string Text { get; set; }

            public void Show()
            {
            }

            public void SendTest()
            {
            }
        }

        [RegisterSettingsControl(typeof(SmsAction))]
        private class PlainSmsControl
        {
        }

        private static ActionSettingsControlRegistry CreateRegistry()
        {
            return new ActionSettingsControlRegistry(new[]
            {
                typeof(RecControl), typeof(ShortSmsControl), typeof(FullSmsControl), typeof(PlainSmsControl), typeof(string)
            });
        }

        [Fact]
        public void FindsTheControlRegisteredForAnActionType()
        {
            Assert.Equal(typeof(RecControl), CreateRegistry().FindControlType(typeof(RecAction)));
        }

        [Fact]
        public void DerivedActionUsesTheControlOfItsBase()
        {
            Assert.Equal(typeof(RecControl), CreateRegistry().FindControlType(typeof(ScheduledRecAction)));
        }

        [Fact]
        public void TwoControlsForOneActionGiveTheFullerOne()
        {
            Assert.Equal(typeof(FullSmsControl), CreateRegistry().FindControlType(typeof(SmsAction)));
        }
    }
}
