/*
 * A mutable model of one configurable port: its direction, protocol, key, current and default
 * values, localized texts, and whether a non-default value is in use. The constructors fill the
 * fixed fields from a descriptor and, when stored info exists, also the current value and the
 * flag. Equality and hashing use only PortKey and PortDefaultValue, so a description keeps the
 * same dictionary slot in the collection checker while its PortValue is edited.
 */
using System;
using System.Net.Sockets;

using Gardalor.RealTimeFrameProviding;
using Localization;

using ExternalNetworkPortInfo = Gardalor.RealTimeFrameProviding.ExternalNetworkPortInfo;

namespace Gardalor.GUI.NetworkPortsSetup.Model
{
    public class NetworkPortDescription
    {
        public NetworkPortType PortType { get; set; }

        public ProtocolType ProtocolType { get; set; }

        public int PortKey { get; set; }

        public int PortValue { get; set; }

        public int PortDefaultValue { get; set; }

        public string LocalizedPortName { get; set; }

        public string LocalizedComment { get; set; }

        public bool IsExternallyDefined { get; set; }

        /// <summary>
        /// Leaves every property at its type default: values 0, strings null, flag false.
        /// </summary>
        public NetworkPortDescription()
        {
        }

        public NetworkPortDescription(ExternalNetworkPortDescriptor portDescriptor, ExternalNetworkPortInfo externalNetworkPortInfo)
        {
            Initialize(portDescriptor);
            // Stored info overrides the value. Without it PortValue would stay 0, because
            // Initialize does not copy the default into PortValue.
            PortValue = externalNetworkPortInfo.PortValue;
            IsExternallyDefined = externalNetworkPortInfo.IsExternallyDefined;
        }

        public NetworkPortDescription(ExternalNetworkPortDescriptor portDescriptor)
        {
            Initialize(portDescriptor);
            PortValue = PortDefaultValue;
        }

        private void Initialize(ExternalNetworkPortDescriptor portDescriptor)
        {
            PortType = portDescriptor.PortType;
            ProtocolType = portDescriptor.ProtocolType;
            PortKey = portDescriptor.PortKey;
            PortDefaultValue = portDescriptor.DefaultValue;

            // The name key is always translated under the Plugins.Cameras.NetworkPorts prefix. The
            // comment, by contrast, falls back to an empty string when it has no key.
            LocalizedPortName = LocalizationManager.Instance.Translate(string.Format("Plugins.Cameras.NetworkPorts.{0}", portDescriptor.NameLocalizationKey));
            if (string.IsNullOrEmpty(portDescriptor.CommentLocalizationKey))
            {
                LocalizedComment = string.Empty;
            }
            else
            {
                LocalizedComment = LocalizationManager.Instance.Translate(
                    string.Format("Plugins.Cameras.NetworkPorts.{0}", portDescriptor.CommentLocalizationKey));
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                // A null argument throws ArgumentNullException rather than returning false. Any
                // object that is not a NetworkPortDescription returns false.
                throw new ArgumentNullException("obj");
            }

            var other = obj as NetworkPortDescription;
            if (other == null)
            {
                return false;
            }
            return Equals(other);
        }

        protected bool Equals(NetworkPortDescription other)
        {
            return PortKey == other.PortKey && PortDefaultValue == other.PortDefaultValue;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // For example, key 3 and default 554 give 3 * 397 = 1191, and 1191 XOR 554 = 1677.
                // The unchecked block lets large keys wrap instead of throwing.
                return (PortKey * 397) ^ PortDefaultValue;
            }
        }
    }
}
