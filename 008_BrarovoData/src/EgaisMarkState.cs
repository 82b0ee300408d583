/*
 * A cached entity that records, for one required key, a DateTo date, a mark count, an optional
 * remaining volume, an alc code and a free-form fields string. The key is the only field held
 * not-null, and only its setter checks this; the public constructors store whatever key they
 * receive. Every other field can be changed freely through its setter after construction.
 */
using Brarovo.Common.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.RemotingHibernate;
using System;

namespace Brarovo.Data {
  [Brarovo.Framework.Data.DataClassAttribute("EgaisMarkState")]
  public class EgaisMarkState : CachedEntity {
    [Brarovo.Framework.Data.NotNullFieldAttribute]
    private EgaisMarkTableItemKey key;
    private string egaisMarkFields;
    private DateTime dateTo;
    private int markCount;
    /// <summary>
    /// Nullable, and no constructor sets it, so it stays null until VolumeRemained is assigned.
    /// </summary>
    private int? volumeRemained;
    private string alcCode;
    /// <summary>
    /// Leaves key null and every other field at its default until the setters fill them.
    /// </summary>
    protected EgaisMarkState() { }
    public EgaisMarkState(Guid id, EgaisMarkTableItemKey key, DateTime dateTo, int markCount):base(id) {
      this.key = key;
      this.dateTo = dateTo;
      this.markCount = markCount;
    }
    /// <summary>
    /// markCount is left at 0 here, unlike the four-argument overload.
    /// </summary>
    public EgaisMarkState(Guid id, EgaisMarkTableItemKey key, DateTime dateTo):base(id) {
      this.key = key;
      this.dateTo = dateTo;
    }
    public EgaisMarkTableItemKey Key {
      get {
        return key;
      }
      set {
        // Only this setter enforces the not-null rule on key.
        if (value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        key = value;
      }
    }
    public string EgaisMarkFields { get { return egaisMarkFields; } set { egaisMarkFields = value; } }
    public DateTime DateTo { get { return dateTo; } set { dateTo = value; } }
    public int MarkCount { get { return markCount; } set { markCount = value; } }
    public int? VolumeRemained { get { return volumeRemained; } set { volumeRemained = value; } }
    public string AlcCode { get { return alcCode; } set { alcCode = value; } }
  }
}
