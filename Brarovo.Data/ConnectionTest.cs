/*
 * Records the outcome of one connection test: a success flag, a message, the test type, a fail
 * reason and a registration DTO. The constructor copies all five values as given, and nothing ties
 * Success to ConnectionFailReason, so keeping them consistent is up to whoever builds the object.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("ConnectionTest")]
  public class ConnectionTest
  {
    private bool success;
    private string message;
    private ConnectionTestType connectionTestType;
    private ConnectionFailReason connectionFailReason;
    private BraratroBizRegistrationDto braratroBizRegistrationInfo;

    /// <summary>
    /// Public, unlike the protected parameterless constructors elsewhere here; it leaves Success
    /// false and every reference null.
    /// </summary>
    public ConnectionTest()
    {
    }

    public ConnectionTest(bool success, string message, ConnectionTestType connectionTestType, ConnectionFailReason connectionFailReason, BraratroBizRegistrationDto braratroBizRegistrationInfo)
    {
      this.success = success;
      this.message = message;
      this.connectionTestType = connectionTestType;
      this.connectionFailReason = connectionFailReason;
      this.braratroBizRegistrationInfo = braratroBizRegistrationInfo;
    }

    public bool Success {
      get { return success; }
      set { success = value; }
    }

    public string Message {
      get { return message; }
      set { message = value; }
    }

    public ConnectionTestType ConnectionTestType {
      get { return connectionTestType; }
      set { connectionTestType = value; }
    }

    public ConnectionFailReason ConnectionFailReason {
      get { return connectionFailReason; }
      set { connectionFailReason = value; }
    }

    public BraratroBizRegistrationDto BraratroBizRegistrationInfo {
      get { return braratroBizRegistrationInfo; }
      set { braratroBizRegistrationInfo = value; }
    }
  }
}
