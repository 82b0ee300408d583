/*
 * Holds one named time-of-day constant, DEFAULT_STOP_UPDATING_TIME, in the closed-enum pattern
 * used by the other constant classes. Its TimeSpan is produced by deserializing an XML fragment
 * when the type is first initialized. Parse and ToString use the name, and Time returns the value.
 */
using Brarovo.Common.Data;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.RemotingHibernate;
using System;

namespace Brarovo.Data {
  [Brarovo.Framework.Data.DataClassAttribute("EgaisTimeConstants")]
  [Brarovo.Framework.Data.EnumClassAttribute]
  public class EgaisTimeConstants {
    /// <summary>
    /// Built through Serializer.Deserialize during static initialization; if that call throws, the
    /// type fails to initialize and no member of this class can be used.
    /// </summary>
    public static readonly EgaisTimeConstants DEFAULT_STOP_UPDATING_TIME = new EgaisTimeConstants("DEFAULT_STOP_UPDATING_TIME", Serializer.Deserialize<TimeSpan>("<r>08:00:00.000</r>", false));
    private readonly TimeSpan time;
    private readonly string __value;
    private EgaisTimeConstants(string __value, TimeSpan time) {
      this.__value = __value;
      this.time = time;
    }
    /// <summary>
    /// Only the single name is accepted; anything else, including null, throws ArgumentException.
    /// </summary>
    public static EgaisTimeConstants Parse(string value) {
      switch (value) {
        case "DEFAULT_STOP_UPDATING_TIME": return DEFAULT_STOP_UPDATING_TIME;
        default: throw new ArgumentException("Undefined enum constant:" + value);
      }
    }
    /// <summary>
    /// Returns a new one-element array on each read.
    /// </summary>
    public static EgaisTimeConstants[] VALUES {
      get {
        return new EgaisTimeConstants[] {DEFAULT_STOP_UPDATING_TIME};
      }
    }
    public string _Value { get { return __value; } }
    public override string ToString() { return __value; }
    public TimeSpan Time { get { return time; } }
  }
}
