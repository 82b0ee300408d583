/*
 * A composite key that pairs one EgaisMark with two string identifiers. All three fields are
 * marked not-null, and each setter throws ArgumentNullException on null. The two strings start as
 * empty strings, while the mark starts null. The public constructor takes its arguments in a
 * different order from the fields and assigns them without checks.
 */
using Brarovo.Common.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.RemotingHibernate;
using System;

namespace Brarovo.Data {
  [Brarovo.Framework.Data.DataClassAttribute("EgaisMarkFirstPartialWriteoffInfoKey")]
  public class EgaisMarkFirstPartialWriteoffInfoKey {
    [Brarovo.Framework.Data.NotNullFieldAttribute]
    private EgaisMark egaisMark;
    /// <summary>
    /// The initializer means a key built by the protected constructor has non-null strings, though
    /// egaisMark is still null.
    /// </summary>
    [Brarovo.Framework.Data.NotNullFieldAttribute]
    [Brarovo.Framework.Data.HasDefaultValueAttribute]
    private string sourceRarId = "";
    [Brarovo.Framework.Data.NotNullFieldAttribute]
    [Brarovo.Framework.Data.HasDefaultValueAttribute]
    private string bRegId = "";
    protected EgaisMarkFirstPartialWriteoffInfoKey() { }
    /// <summary>
    /// Argument order is sourceRarId, bRegId, then egaisMark, so positional calls must follow it.
    /// </summary>
    public EgaisMarkFirstPartialWriteoffInfoKey(string sourceRarId, string bRegId, EgaisMark egaisMark) {
      this.sourceRarId = sourceRarId;
      this.bRegId = bRegId;
      this.egaisMark = egaisMark;
    }
    public string SourceRarId {
      get {
        return sourceRarId;
      }
      set {
        if (value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        sourceRarId = value;
      }
    }
    public string BRegId {
      get {
        return bRegId;
      }
      set {
        if (value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        bRegId = value;
      }
    }
    /// <summary>
    /// The mark is the only reference-typed part of the key without a default value.
    /// </summary>
    public EgaisMark EgaisMark {
      get {
        return egaisMark;
      }
      set {
        if (value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        egaisMark = value;
      }
    }
  }
}
