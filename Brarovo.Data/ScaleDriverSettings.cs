/*
 * Holds the settings a scale driver needs, on top of the DeviceSettings base built from the
 * javaDevice string. The fields cover a port type, a serial port number with baud rate and code
 * page, a network address with TCP and UDP ports and a password, two timing values, and label and
 * price formatting. The class only stores these values. It checks no ranges and does not decide
 * which group applies to a given port type.
 */
using Brarovo.Framework.Data;


namespace Brarovo.Data {
  [DataClass("ScaleDriverSettings")]
  public class ScaleDriverSettings: DeviceSettings {
    /// <summary>
    /// Kept as a free string rather than an enum, so any text is accepted.
    /// </summary>
    private string portType;
    private string scaleName;
    private int portNumber;
    private int baudRate;
    private string codePage;
    private string address;
    private int remoteTcpPort;
    private int localUdpPort;
    private int remoteUdpPort;
    private string password;
    /// <summary>
    /// Going by the names these hold milliseconds, but the values are kept as raw ints and never
    /// converted here.
    /// </summary>
    private int portTimeoutInMs;
    private int timeStableInMs;
    private int labelDescriptionWidth;
    private string priceFormat;
    /// <summary>
    /// A bare int, and this class does not define what each number selects.
    /// </summary>
    private int driver;

    /// <summary>
    /// Leaves every string null and every int zero.
    /// </summary>
    protected ScaleDriverSettings() {}

    /// <summary>
    /// Passes javaDevice to the base and copies the other fifteen arguments in order. Many
    /// neighbouring parameters are ints or strings, so swapped arguments still compile.
    /// </summary>
    public ScaleDriverSettings(string javaDevice, string portType, string scaleName, int portNumber, int baudRate, string codePage, string address, int remoteTcpPort, int localUdpPort, int remoteUdpPort, string password, int portTimeoutInMs, int timeStableInMs, int labelDescriptionWidth, string priceFormat, int driver) : base(javaDevice)
    {
      this.portType = portType;
      this.scaleName = scaleName;
      this.portNumber = portNumber;
      this.baudRate = baudRate;
      this.codePage = codePage;
      this.address = address;
      this.remoteTcpPort = remoteTcpPort;
      this.localUdpPort = localUdpPort;
      this.remoteUdpPort = remoteUdpPort;
      this.password = password;
      this.portTimeoutInMs = portTimeoutInMs;
      this.timeStableInMs = timeStableInMs;
      this.labelDescriptionWidth = labelDescriptionWidth;
      this.priceFormat = priceFormat;
      this.driver = driver;
    }

    public string PortType {
      get { return portType; }
      set { portType = value; }
    }

    public string ScaleName {
      get { return scaleName; }
      set { scaleName = value; }
    }

    public int PortNumber {
      get { return portNumber; }
      set { portNumber = value; }
    }

    public int BaudRate {
      get { return baudRate; }
      set { baudRate = value; }
    }

    public string CodePage {
      get { return codePage; }
      set { codePage = value; }
    }

    public string Address {
      get { return address; }
      set { address = value; }
    }

    public int RemoteTcpPort {
      get { return remoteTcpPort; }
      set { remoteTcpPort = value; }
    }

    public int LocalUdpPort {
      get { return localUdpPort; }
      set { localUdpPort = value; }
    }

    public int RemoteUdpPort {
      get { return remoteUdpPort; }
      set { remoteUdpPort = value; }
    }

    public string Password {
      get { return password; }
      set { password = value; }
    }

    public int PortTimeoutInMs {
      get { return portTimeoutInMs; }
      set { portTimeoutInMs = value; }
    }

    public int TimeStableInMs {
      get { return timeStableInMs; }
      set { timeStableInMs = value; }
    }

    public int LabelDescriptionWidth {
      get { return labelDescriptionWidth; }
      set { labelDescriptionWidth = value; }
    }

    public string PriceFormat {
      get { return priceFormat; }
      set { priceFormat = value; }
    }

    public int Driver {
      get { return driver; }
      set { driver = value; }
    }
  }
}
