/*
 * Two named integer constants in the same closed-enum pattern: DEFAULT_MARK_KEEP_DAYS is 14 and
 * MAX_MARK_KEEP_DAYS is 100. Parse and ToString work with the name, and Value gives the number.
 * Nothing here checks a value against the maximum.
 */
using Brarovo.Common.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.RemotingHibernate;
using System;

namespace Brarovo.Data {
  [Brarovo.Framework.Data.DataClassAttribute("EgaisIntConstants")]
  [Brarovo.Framework.Data.EnumClassAttribute]
  public class EgaisIntConstants {
    public static readonly EgaisIntConstants DEFAULT_MARK_KEEP_DAYS = new EgaisIntConstants("DEFAULT_MARK_KEEP_DAYS", 14);
    public static readonly EgaisIntConstants MAX_MARK_KEEP_DAYS = new EgaisIntConstants("MAX_MARK_KEEP_DAYS", 100);
    private readonly int value;
    private readonly string __value;
    private EgaisIntConstants(string __value, int value) {
      this.__value = __value;
      this.value = value;
    }
    /// <summary>
    /// Exact, case-sensitive match on the name; any other input, including null, throws
    /// ArgumentException.
    /// </summary>
    public static EgaisIntConstants Parse(string value) {
      switch (value) {
        case "DEFAULT_MARK_KEEP_DAYS": return DEFAULT_MARK_KEEP_DAYS;
        case "MAX_MARK_KEEP_DAYS": return MAX_MARK_KEEP_DAYS;
        default: throw new ArgumentException("Undefined enum constant:" + value);
      }
    }
    /// <summary>
    /// Allocates a new array on every read.
    /// </summary>
    public static EgaisIntConstants[] VALUES {
      get {
        return new EgaisIntConstants[] {DEFAULT_MARK_KEEP_DAYS, MAX_MARK_KEEP_DAYS};
      }
    }
    public string _Value { get { return __value; } }
    public override string ToString() { return __value; }
    /// <summary>
    /// Gives the number, while ToString and _Value give the name.
    /// </summary>
    public int Value { get { return value; } }
  }
}
