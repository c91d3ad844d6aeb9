/*
 * Describes how discovery recognises a camera: brand and model patterns, MAC address prefixes, an
 * extra key/value map, and a default port and credentials.
 */
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding
{

  public class CamDiscoveryInfo
  {

    public Regex BrandRegex;
    public Regex ModelRegex;
    /// <summary>
    /// Starts out empty, so callers can add entries without checking for null.
    /// </summary>
    public Dictionary<string, string> AdditionalInfoMap = new Dictionary<string, string>();
    public string[] MacPrefixList;
    public bool IsModelMac;
    public int DefaultPort;
    public string DefaultUsername;
    public string DefaultPassword;

    public CamDiscoveryInfo(Regex brandRegex)
    {
      BrandRegex = brandRegex;
      // An empty pattern matches every string, so any model name is accepted.
      ModelRegex = new Regex((string.Empty));
      MacPrefixList = null;
    }

    public CamDiscoveryInfo(Regex brandRegex, Regex modelRegex)
    {
      BrandRegex = brandRegex;
      ModelRegex = modelRegex;
      MacPrefixList = null;
    }

    /// <summary>
    /// The prefixes come in as params, so a call with none gives an empty array rather than null.
    /// </summary>
    public CamDiscoveryInfo(Regex brandRegex, Regex modelRegex, bool IsModelMac, params string[] MacPrefexis)
    {
      BrandRegex = brandRegex;
      ModelRegex = modelRegex;
      MacPrefixList = MacPrefexis;
      this.IsModelMac = IsModelMac;
    }

    /// <summary>
    /// Sets both patterns to null and leaves the MAC prefixes as the matching data.
    /// </summary>
    public CamDiscoveryInfo(bool IsModelMac, params string[] MacPrefexis)
    {
      MacPrefixList = MacPrefexis;
      this.IsModelMac = IsModelMac;
      BrandRegex = null;
      ModelRegex = null;
    }

  }
}
