using System;
using System.Collections.Generic;

namespace Gardalor
{
    [Serializable]
    public class NetworkAdapterInfo
    {
        public string Name { get; set; }

        public List<string> IpAddresses { get; set; } = new List<string>();
    }
}
