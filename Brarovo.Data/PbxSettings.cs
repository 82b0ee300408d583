/*
 * Holds the connection settings for a PBX client as mutable properties over private fields. The
 * four-argument constructor fills the VoIP application, transport protocol, NAT traversal method
 * and keep-alive mode, while every other field keeps its initializer. The parameterless
 * constructor leaves those four reference fields null.
 */
using System;
using System.Windows;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
  [DataClass("PbxSettings")]
  public class PbxSettings {
    public PbxSettings() {
    }

    /// <summary>
    /// Field initializers run before this body, so after this call ServerPort is still 5060 and the
    /// local port range is still 5700 to 5750.
    /// </summary>
    public PbxSettings(VoipApplication voipApplication, 
      TransportProtocol transportProtocol, NatTraversalMethod natTraversalMethod,
      KeepAliveMode keepAliveMode) {
      this.voipApplication = voipApplication;
      this.transportProtocol = transportProtocol;
      this.natTraversalMethod = natTraversalMethod;
      this.keepAliveMode = keepAliveMode;
    }

    public VoipApplication VoipApplication {
      get { return voipApplication; }
      set { voipApplication = value; }
    }

    public String ServerAddress {
      get { return serverAddress; }
      set { serverAddress = value; }
    }

    public int ServerPort {
      get { return serverPort; }
      set { serverPort = value; }
    }

    public TransportProtocol TransportProtocol {
      get { return transportProtocol; }
      set { transportProtocol = value; }
    }

    public int ServerConnectionTimeout {
      get { return serverConnectionTimeout; }
      set { serverConnectionTimeout = value; }
    }

    public bool UseSpecifiedRangeOfLocalPorts {
      get { return useSpecifiedRangeOfLocalPorts; }
      set { useSpecifiedRangeOfLocalPorts = value; }
    }

    /// <summary>
    /// MinPort and MaxPort are nullable, so either can be cleared to null. Nothing in this class
    /// ties them to each other or to UseSpecifiedRangeOfLocalPorts.
    /// </summary>
    public int? MinPort {
      get { return minPort; }
      set { minPort = value; }
    }

    public int? MaxPort {
      get { return maxPort; }
      set { maxPort = value; }
    }

    public NatTraversalMethod NatTraversalMethod {
      get { return natTraversalMethod; }
      set { natTraversalMethod = value; }
    }

    public String NatTraversalServerAddress {
      get { return natTraversalServerAddress; }
      set { natTraversalServerAddress = value; }
    }

    public int ExpirationTime {
      get { return expirationTime; }
      set { expirationTime = value; }
    }

    public KeepAliveMode KeepAliveMode {
      get { return keepAliveMode; }
      set { keepAliveMode = value; }
    }

    public int KeepAliveInterval {
      get { return keepAliveInterval; }
      set { keepAliveInterval = value; }
    }

    public String CountryCodeReplacement {
      get { return countryCodeReplacement; }
      set { countryCodeReplacement = value; }
    }

    private VoipApplication voipApplication;
    private TransportProtocol transportProtocol;
    [HasDefaultValue] private bool useSpecifiedRangeOfLocalPorts = false;
    private NatTraversalMethod natTraversalMethod;
    private KeepAliveMode keepAliveMode;
    /// <summary>
    /// The string fields default to empty rather than null, so ServerAddress,
    /// NatTraversalServerAddress and CountryCodeReplacement start as "".
    /// </summary>
    [HasDefaultValue] private String serverAddress = "";
    [HasDefaultValue] private int serverPort = 5060;
    [HasDefaultValue] private int serverConnectionTimeout = 5;
    /// <summary>
    /// UseSpecifiedRangeOfLocalPorts is false by default, yet the 5700 and 5750 values are still
    /// stored when that flag is off.
    /// </summary>
    [HasDefaultValue] private int? minPort = 5700;
    [HasDefaultValue] private int? maxPort = 5750;
    [HasDefaultValue] private String natTraversalServerAddress = "";
    /// <summary>
    /// Written as 60 * 60, which gives 3600.
    /// </summary>
    [HasDefaultValue] private int expirationTime = 60 * 60;
    [HasDefaultValue] private int keepAliveInterval = 60;
    [HasDefaultValue] private String countryCodeReplacement = "";
  }
}
