/*
 * Settings for a Unisystem driver: DeviceSettings built from javaDevice, plus a port number and an
 * access key string.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Build;
using Brarovo.Framework.Common;
using Brarovo.Framework.Persistence;

namespace Brarovo.Data {
  [DataClass("UnisystemDriverSettings")]
  public class UnisystemDriverSettings: DeviceSettings {
    private int portNumber;
    private string accessKey;

    /// <summary>
    /// Leaves the port at zero and the access key null.
    /// </summary>
    protected UnisystemDriverSettings() {}

    public UnisystemDriverSettings(string javaDevice, int portNumber, string accessKey) : base(javaDevice)
    {
      this.portNumber = portNumber;
      this.accessKey = accessKey;
    }

    public int PortNumber {
      get { return portNumber; }
      set { portNumber = value; }
    }

    public string AccessKey {
      get { return accessKey; }
      set { accessKey = value; }
    }
  }
}
