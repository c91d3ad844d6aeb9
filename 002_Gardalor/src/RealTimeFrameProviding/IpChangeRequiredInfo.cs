/*
 * Types for an IP address change: a flags enum of requirements, a record of the new address
 * settings as strings, and a delegate taking connection parameters with that record.
 */
using System;

namespace Gardalor.RealTimeFrameProviding
{
    [Flags]
    public enum ChangeIpAddressRequirements
    {
        None = 0,
        /// <summary>
        /// A flag bit, so values combine with bitwise OR.
        /// </summary>
        LinkLocalAddress = 1
    }

    public class IpChangeRequiredInfo
    {
        public string LinkLocalAddress;
        public string NewAddress;
        public string GatewayAddress;
        public string SubNetMask;
        public bool EnableDHCP;
    }

    public delegate void ChangeIpAddressDelegate(ConnectionParameters connectionParameters,
        IpChangeRequiredInfo ipChangeRequiredInfo);
}
