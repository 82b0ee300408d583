/*
 * Defines the COM, ETHERNET and USB connection types as shared static instances of a closed set
 * with a private constructor. Parse turns a stored string back into the same instance, so
 * instances can be compared by reference.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  /// <summary>
  /// Тип интерфейса для связи со сканером    
  /// </summary>
  [DataClass("ConnectionInterface")]
  [EnumClass]
  public class ConnectionInterface
  {
    public static readonly ConnectionInterface COM = new ConnectionInterface("COM", "COM");
    public static readonly ConnectionInterface ETHERNET = new ConnectionInterface("ETHERNET", "ETHERNET");
    public static readonly ConnectionInterface USB = new ConnectionInterface("USB", "USB");

  private readonly string name;
  private readonly String __value;
  /// <summary>
  /// Each constant passes the same text as value and name, so Name and ToString return the same
  /// string.
  /// </summary>
  private ConnectionInterface(String __value, String name)
  {
   this.__value = __value;
   this.name = name;
  }

  public static ConnectionInterface Parse(String value)
  {
   // Matching is exact and case-sensitive; unknown strings, null included, fall to the default and
   // throw.
   switch (value) {
   case "COM": return ConnectionInterface.COM;
   case "ETHERNET": return ConnectionInterface.ETHERNET;
   case "USB": return ConnectionInterface.USB;
   default: throw new System.ArgumentException("Undefined enum constant:" + value);
   }
  }

  /// <summary>
  /// Builds a new array on every read, in declaration order.
  /// </summary>
  public static ConnectionInterface[] VALUES { get { return new[] { ConnectionInterface.COM, ConnectionInterface.ETHERNET, ConnectionInterface.USB }; } }
  public String _Value { get { return this.__value; } }
  public override string ToString() { return this.__value; }
  public string Name { get { return this.name; }}
  }
}
