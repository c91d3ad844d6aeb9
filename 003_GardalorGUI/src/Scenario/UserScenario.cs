using System;

namespace Gardalor.Scenario
{
    [Serializable]
    public class UserScenario
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public bool NeedConfirmation { get; set; }
    }
}
