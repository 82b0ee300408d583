/*
 * Enumerates five failure reasons as static instances of a class with a private constructor:
 * TIMEOUT, two RabbitMQ cases, ORGANIZATION_IS_NOT_REGISTERED and RMS_API_CONNECTION. Each
 * instance stores its code and a localization key built from it, Parse maps a code to its
 * instance, and VALUES lists all five in declaration order.
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("ConnectionFailReason")]
  [EnumClass]
  public class ConnectionFailReason : LocalizableName<ConnectionFailReason>
  {
    private readonly String __value;
    public static readonly ConnectionFailReason TIMEOUT = new ConnectionFailReason("TIMEOUT");
    public static readonly ConnectionFailReason RABBIT_MQ_CONNECTION = new ConnectionFailReason("RABBIT_MQ_CONNECTION");
    public static readonly ConnectionFailReason RABBIT_MQ_AUTHENTICATION = new ConnectionFailReason("RABBIT_MQ_AUTHENTICATION");
    public static readonly ConnectionFailReason ORGANIZATION_IS_NOT_REGISTERED = new ConnectionFailReason("ORGANIZATION_IS_NOT_REGISTERED");
    public static readonly ConnectionFailReason RMS_API_CONNECTION = new ConnectionFailReason("RMS_API_CONNECTION");

    // cache field 'nameResId' value calculated from '_value' to speed up possible serialization
    private readonly String __nameResId;
    private ConnectionFailReason(String __value) {
      this.__value = __value;
      // For RMS_API_CONNECTION the key becomes CONNECTIONFAILREASON_NAME_RMS_API_CONNECTION. It is
      // computed once per instance, not on each NameResId read.
      __nameResId = "CONNECTIONFAILREASON_NAME_" + __value;
    }
    public static ConnectionFailReason Parse(String value) {
      switch(value) {
        case "TIMEOUT": return TIMEOUT;
        case "RABBIT_MQ_CONNECTION": return RABBIT_MQ_CONNECTION;
        case "RABBIT_MQ_AUTHENTICATION": return RABBIT_MQ_AUTHENTICATION;
        case "ORGANIZATION_IS_NOT_REGISTERED": return ORGANIZATION_IS_NOT_REGISTERED;
        case "RMS_API_CONNECTION": return RMS_API_CONNECTION;
        default: throw new ArgumentException("Undefined enum constant:" + value);
      }
    }

    /// <summary>
    /// Builds a new array on each read, so a caller can change the result without affecting later
    /// reads.
    /// </summary>
    public static ConnectionFailReason[] VALUES {
      get { return new[] { TIMEOUT,RABBIT_MQ_CONNECTION,RABBIT_MQ_AUTHENTICATION,ORGANIZATION_IS_NOT_REGISTERED,RMS_API_CONNECTION }; }
    }

    public String _Value {
      get { return __value; }
    }

    public override String NameResId {
      get { return __nameResId; }
    }
  }
}
