using System.Net.Sockets;

namespace Gardalor.RealTimeFrameProviding
{
  /// <summary>
  /// External network port descriptor
  /// </summary>
  public class ExternalNetworkPortDescriptor
  {
    public ProtocolType ProtocolType { get; private set; }
    public NetworkPortType PortType { get; private set; }
    public int DefaultValue { get; private set; }
    public int PortKey { get; set; }
    /// <summary>
    /// Localization key of the port name
    /// </summary>
    public string NameLocalizationKey { get; private set; }
    /// <summary>
    /// Localization key of the port comment
    /// </summary>
    public string CommentLocalizationKey { get; private set; }
    public ExternalNetworkPortDescriptor(int defaultValue, string localizedNameKey, string localizedCommentKey = null, NetworkPortType portType = NetworkPortType.Remote, ProtocolType protocolType = ProtocolType.Tcp)
    {
      DefaultValue = defaultValue;
      NameLocalizationKey = localizedNameKey;
      CommentLocalizationKey = localizedCommentKey;
      PortType = portType;
      ProtocolType = protocolType;
    }

  }

  /// <summary>
  /// ExternalNetworkPorts storge , to handle any outdated port keys when said port is absent in channel config
  /// </summary>
  public class ExternalNetworkPortStorage
  {
    public ExternalNetworkPortInfo this[int portKey]
    {
      get
      {
        if (!_externalNetworkPorts.ContainsKey(portKey))
        {
          return new ExternalNetworkPortInfo(portKey, false);
        }
        return _externalNetworkPorts[portKey];
      }
    }

    private readonly System.Collections.Generic.Dictionary<int, ExternalNetworkPortInfo> _externalNetworkPorts;

    public ExternalNetworkPortStorage(System.Collections.Generic.Dictionary<int, ExternalNetworkPortInfo> externalNetworkPorts)
    {
      _externalNetworkPorts = externalNetworkPorts;
    }
  }
}
