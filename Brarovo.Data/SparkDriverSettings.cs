/*
 * Two DeviceSettings subclasses for Spark drivers. SparkDriverSettings stores a serial port and
 * baud rate, a cash number, an access key, a font width, a restaurant print option and a prepay
 * register id. SparkFnDriverSettings keeps only the cash number, access key, font width and an OFD
 * protocol version. Neither class sets the font width in its constructor, so each keeps its own
 * initializer.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Build;
using Brarovo.Framework.Common;
using Brarovo.Framework.Persistence;

namespace Brarovo.Data {
  [DataClass("SparkDriverSettings")]
  public class SparkDriverSettings: DeviceSettings {
    private int portNumber;
    private int baudRate;
    private int cashNumber;
    private string accessKey;
    /// <summary>
    /// Stays 35 after any constructor because none assigns it, and only the setter changes it.
    /// </summary>
    [HasDefaultValue] private int font0Width = 35;
    private RestaurantPrintOption restaurantPrintOption;
    private string prepayRegisterId;

    /// <summary>
    /// Leaves the ints at zero, the strings null and the print option at its default, while the
    /// font width keeps 35.
    /// </summary>
    protected SparkDriverSettings() {}

    /// <summary>
    /// Passes javaDevice to the base and stores the six remaining arguments, leaving font0Width at
    /// its initializer.
    /// </summary>
    public SparkDriverSettings(string javaDevice, int portNumber, int baudRate, int cashNumber, string accessKey, RestaurantPrintOption restaurantPrintOption, string prepayRegisterId) : base(javaDevice)
    {
      this.portNumber = portNumber;
      this.baudRate = baudRate;
      this.cashNumber = cashNumber;
      this.accessKey = accessKey;
      this.restaurantPrintOption = restaurantPrintOption;
      this.prepayRegisterId = prepayRegisterId;
    }

    public int PortNumber {
      get { return portNumber; }
      set { portNumber = value; }
    }

    public int BaudRate {
      get { return baudRate; }
      set { baudRate = value; }
    }

    public int CashNumber {
      get { return cashNumber; }
      set { cashNumber = value; }
    }

    public string AccessKey {
      get { return accessKey; }
      set { accessKey = value; }
    }

    public int Font0Width {
      get { return font0Width; }
      set { font0Width = value; }
    }

    public RestaurantPrintOption RestaurantPrintOption {
      get { return restaurantPrintOption; }
      set { restaurantPrintOption = value; }
    }

    public string PrepayRegisterId {
      get { return prepayRegisterId; }
      set { prepayRegisterId = value; }
    }
  }

  [DataClass("SparkFnDriverSettings")]
  public class SparkFnDriverSettings: DeviceSettings {
    private int cashNumber;
    private string accessKey;
    /// <summary>
    /// Starts at 42, not the 35 used by SparkDriverSettings, and like it is never set by a
    /// constructor.
    /// </summary>
    [HasDefaultValue] private int font0Width = 42;
    private string ofdProtocolVersion;

    protected SparkFnDriverSettings() {}

    /// <summary>
    /// Takes no port or baud rate, unlike SparkDriverSettings. Only the cash number, access key and
    /// protocol version are stored.
    /// </summary>
    public SparkFnDriverSettings(string javaDevice, int cashNumber, string accessKey, string ofdProtocolVersion) : base(javaDevice)
    {
      this.cashNumber = cashNumber;
      this.accessKey = accessKey;
      this.ofdProtocolVersion = ofdProtocolVersion;
    }

    public int CashNumber {
      get { return cashNumber; }
      set { cashNumber = value; }
    }

    public string AccessKey {
      get { return accessKey; }
      set { accessKey = value; }
    }

    public int Font0Width {
      get { return font0Width; }
      set { font0Width = value; }
    }

    public string OfdProtocolVersion {
      get { return ofdProtocolVersion; }
      set { ofdProtocolVersion = value; }
    }
  }
}
