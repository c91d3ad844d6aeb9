namespace Gardalor.Common
{
    public class PerformanceCounterDescription
    {
        public PerformanceCounterDescription(string categoryName, string counterName, string instanceName)
        {
            CategoryName = categoryName;
            CounterName = counterName;
            InstanceName = instanceName;
        }

        public string CategoryName { get; }

        public string CounterName { get; }

        public string InstanceName { get; }
    }
}
