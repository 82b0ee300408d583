/*
 * Settings for a Shtrih driver built on DeviceSettings. They hold a connection interface with a
 * serial port and baud rate or a host address and port. They also hold a numeric password, drawer
 * and slip-document options, an OFD protocol version and a font width.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Build;
using Brarovo.Framework.Common;
using Brarovo.Framework.Persistence;

namespace Brarovo.Data {
  [DataClass("ShtrihDriverSettings")]
  public class ShtrihDriverSettings: DeviceSettings {
    private ConnectionInterface connectionInterface;
    private int portNumber;
    private int baudRate;
    /// <summary>
    /// Starts empty, so it is never null unless a caller assigns null.
    /// </summary>
    [HasDefaultValue] private string hostAddress = "";
    private int hostPort;
    [HasDefaultValue] private int password = 30;
    [HasDefaultValue] private int drawerOptions;
    /// <summary>
    /// An int rather than a bool, so any integer value is stored as given.
    /// </summary>
    [HasDefaultValue] private int useSlipDoc;
    private string ofdProtocolVersion;
    [HasDefaultValue] private int font0Width = 36;

    protected ShtrihDriverSettings() {}

    /// <summary>
    /// Sets only the connection fields and the OFD protocol version. hostAddress, password,
    /// drawerOptions, useSlipDoc and font0Width keep their field initializers: an empty string, 30,
    /// zero, zero and 36.
    /// </summary>
    public ShtrihDriverSettings(string javaDevice, ConnectionInterface connectionInterface, int portNumber, int baudRate, int hostPort, string ofdProtocolVersion) : base(javaDevice)
    {
      this.connectionInterface = connectionInterface;
      this.portNumber = portNumber;
      this.baudRate = baudRate;
      this.hostPort = hostPort;
      this.ofdProtocolVersion = ofdProtocolVersion;
    }

    public ConnectionInterface ConnectionInterface {
      get { return connectionInterface; }
      set { connectionInterface = value; }
    }

    public int PortNumber {
      get { return portNumber; }
      set { portNumber = value; }
    }

    public int BaudRate {
      get { return baudRate; }
      set { baudRate = value; }
    }

    public string HostAddress {
      get { return hostAddress; }
      set { hostAddress = value; }
    }

    public int HostPort {
      get { return hostPort; }
      set { hostPort = value; }
    }

    public int Password {
      get { return password; }
      set { password = value; }
    }

    public int DrawerOptions {
      get { return drawerOptions; }
      set { drawerOptions = value; }
    }

    public int UseSlipDoc {
      get { return useSlipDoc; }
      set { useSlipDoc = value; }
    }

    public string OfdProtocolVersion {
      get { return ofdProtocolVersion; }
      set { ofdProtocolVersion = value; }
    }

    public int Font0Width {
      get { return font0Width; }
      set { font0Width = value; }
    }
  }
}
