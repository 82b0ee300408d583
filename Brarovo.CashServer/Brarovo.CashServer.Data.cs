using Brarovo.CashServer;

// Built in Brarovo.CashServer/: FrontRootEntityAttribute.cs, ServerRootEntityAttribute.cs, CashServerDataClassAttribute.cs,
// Sync/DataManager, Reports/FrontReport.cs, Plugins/PluginMetadata.Generated.cs.
#if REPEAT_OF_005
namespace Brarovo.CashServer {
  [System.AttributeUsage(System.AttributeTargets.Class)]
  public sealed class FrontRootEntityAttribute : System.Attribute {
    public bool IsImmutable { get; set; }
    public bool IsConstant { get; set; }
    public bool IsUpgradable { get; set; }
    public FrontRootEntityAttribute() {}
  }
  [System.AttributeUsage(System.AttributeTargets.Class)]
  public sealed class ServerRootEntityAttribute : System.Attribute {
    public ServerRootEntityAttribute() {}
  }
  [System.AttributeUsage(System.AttributeTargets.Class)]
  public sealed class CashServerDataClassAttribute : System.Attribute {
    public CashServerDataClassAttribute() {}
  }
}

namespace Brarovo.CashServer.Sync.DataManager {
  [global::LinqToDB.Mapping.TableAttribute(Name = "Versions")]
  [Brarovo.CashServer.LinqToDB.AdoNetHelpers.GenerateAdoNetHelpers]
  public sealed class DatabaseVersion {
    /// <summary>
    /// IsCurrent compares a stored row against this number, so raising it makes every database at 4
    /// or below report as not current.
    /// </summary>
    const int CurrentVersion = 4;
    /// <summary>
    /// Builds a fresh instance on each access, so callers can modify the result without affecting
    /// other callers.
    /// </summary>
    public static DatabaseVersion Current => new DatabaseVersion { Version = CurrentVersion };
    public bool IsCurrent => Version == CurrentVersion;
    [global::LinqToDB.Mapping.ColumnAttribute(IsPrimaryKey = true)]
    public int Version { get; set; }
    public DatabaseVersion() {}
  }
  [global::LinqToDB.Mapping.TableAttribute(Name = "EntityLocks")]
  [Brarovo.CashServer.LinqToDB.AdoNetHelpers.GenerateAdoNetHelpers]
  public sealed class EntityLockInfo {
    /// <summary>
    /// Two mappings are declared: the one with Configuration = "SQLite" applies under that
    /// configuration, where the Guid is stored as TEXT with COLLATE NOCASE, so lookups match
    /// regardless of letter case; other providers use the plain mapping. EntityId is the only key,
    /// so an entity holds at most one lock row.
    /// </summary>
    [global::LinqToDB.Mapping.ColumnAttribute(IsPrimaryKey = true)]
    [global::LinqToDB.Mapping.ColumnAttribute(IsPrimaryKey = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
    public System.Guid EntityId { get; set; }
    /// <summary>
    /// Same SQLite TEXT/NOCASE rule as EntityId; keep the two attributes in step when changing
    /// either.
    /// </summary>
    [global::LinqToDB.Mapping.ColumnAttribute(CanBeNull = false)]
    [global::LinqToDB.Mapping.ColumnAttribute(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
    public System.Guid UserId { get; set; }
    /// <summary>
    /// Same SQLite TEXT/NOCASE rule as EntityId; keep the two attributes in step when changing
    /// either.
    /// </summary>
    [global::LinqToDB.Mapping.ColumnAttribute(CanBeNull = false)]
    [global::LinqToDB.Mapping.ColumnAttribute(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
    public System.Guid TerminalId { get; set; }
    public EntityLockInfo() {}
  }
  [global::LinqToDB.Mapping.TableAttribute(Name = "TerminalLocks")]
  [Brarovo.CashServer.LinqToDB.AdoNetHelpers.GenerateAdoNetHelpers]
  public sealed class TerminalLockInfo {
    /// <summary>
    /// Keyed by EntityId alone with the same SQLite TEXT/NOCASE mapping, so there is one terminal
    /// lock row per entity id.
    /// </summary>
    [global::LinqToDB.Mapping.ColumnAttribute(IsPrimaryKey = true)]
    [global::LinqToDB.Mapping.ColumnAttribute(IsPrimaryKey = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
    public System.Guid EntityId { get; set; }
    public TerminalLockInfo() {}
  }
}

namespace Brarovo.CashServer.Reports {
  [ServerRootEntity]
  public sealed class FrontReport : Brarovo.CashServer.Data.ServerEntity, Brarovo.CashServer.Data.IRmsAssignable<Brarovo.Data.FrontReport>, Brarovo.CashServer.Services.Data.Reports.IFrontReport, Brarovo.CashServer.Services.Data.IServerEntity, Brarovo.Framework.Data.IRootEntity, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<System.Guid> {
    Brarovo.CashServer.Services.Data.Reports.ReportProperties properties;
    public Brarovo.CashServer.Services.Data.Reports.ReportProperties Properties {
      get {
        // Properties is only set by ConvertFrom; reading it on a report that has not been
        // converted throws rather than returning null.
        if (properties is null)
          throw new System.InvalidOperationException("Report template not initialized yet");
        return properties;
      }
    }
    public void ConvertFrom(Brarovo.Data.FrontReport source, Brarovo.Framework.Common.XmlSerialization.DeserializationContexts.IDeserializationContext cache) {
      // The persisted fields are read first, and properties is assigned last, so Properties stays
      // unavailable if this step throws.
      ReadPersistedEntityFields(source);
      properties = new Brarovo.CashServer.Services.Data.Reports.ReportProperties(source);
    }
    public FrontReport() {}
  }
}

namespace Brarovo.CashServer.Plugins {
  [global::LinqToDB.Mapping.TableAttribute(Name = "Plugins")]
  [Brarovo.CashServer.LinqToDB.AdoNetHelpers.GenerateAdoNetHelpers]
  public sealed class PluginMetadata {
    /// <summary>
    /// The plugin name is the primary key, so a second record with the same name conflicts with the
    /// first one.
    /// </summary>
    [global::LinqToDB.Mapping.ColumnAttribute(CanBeNull = false, DbType = "nvarchar(4000)", IsPrimaryKey = true)]
    public string Name { get; set; }
    [global::LinqToDB.Mapping.ColumnAttribute(CanBeNull = false, DbType = "nvarchar(4000)")]
    public string FileName { get; set; }
    [global::LinqToDB.Mapping.ColumnAttribute(CanBeNull = false, DbType = "nvarchar(4000)")]
    public string TypeName { get; set; }
    [global::LinqToDB.Mapping.ColumnAttribute(CanBeNull = false, DbType = "nvarchar(4000)")]
    public string ApiVersion { get; set; }
    [global::LinqToDB.Mapping.ColumnAttribute]
    public int? ModuleId { get; set; }
    [global::LinqToDB.Mapping.ColumnAttribute]
    public bool IsSingleInstance { get; set; }
    [global::LinqToDB.Mapping.ColumnAttribute]
    public bool? RestartOnCrash { get; set; }
    [global::LinqToDB.Mapping.ColumnAttribute]
    public long LastWrite { get; set; }
    public PluginMetadata() {}
  }
}
#endif

namespace Brarovo.CashServer.PaymentSystem {
  [ServerRootEntity]
  public class AggregatorCommissionType : Brarovo.CashServer.Data.ServerEntity, Brarovo.CashServer.Data.IRmsAssignable<Brarovo.Data.AggregatorCommissionType>, Brarovo.CashServer.Services.Data.IAggregatorCommissionType, Brarovo.CashServer.Services.Data.IServerEntity, Brarovo.Framework.Data.IRootEntity, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<System.Guid> {
    Brarovo.CashServer.Services.Data.LocalizableString name;
    public string Name => name.Value;
    public System.Collections.Generic.HashSet<System.Guid> DepartmentIds { get; private set; }
    public Brarovo.Data.OrderType OrderType { get; private set; }
    [Brarovo.Framework.Data.DefaultTypeAttribute(typeof(Brarovo.CashServer.Data.Account))]
    public Brarovo.CashServer.Services.Data.IAccount Account { get; private set; }
    public System.Collections.Generic.List<Brarovo.Data.AggregatorCommissionValue> Values { get; private set; }
    public bool Active { get; private set; }
    public AggregatorCommissionType() {}
    public void ConvertFrom(Brarovo.Data.AggregatorCommissionType source, Brarovo.Framework.Common.XmlSerialization.DeserializationContexts.IDeserializationContext cache) {
      ReadPersistedEntityFields(source);
      // The cast throws InvalidCastException when the source is not a
      // LocalizableNamePersistedEntity.
      name = Brarovo.CashServer.Services.Data.LocalizableString.FromLocalizableValue(source.Name);
      var departments = source.Departments;
      // Null departments leave DepartmentIds null, which differs from an empty set, so callers
      // must handle both. Duplicate ids collapse into one entry under GuidComparer.Default.
      DepartmentIds = departments == null
        ? null
        : Brarovo.Framework.Common.EnumerableExtensions.ToHashSetImplicit(
            System.Linq.Enumerable.Select(departments, department => department.Id),
            Brarovo.Framework.Common.GuidComparer.Default);
      OrderType = source.OrderType;
      // The account is resolved through the deserialization cache rather than being built here.
      Account = Brarovo.CashServer.Data.Entities.DeserializationContextExtensions.GetServerEntityFor<Brarovo.CashServer.Data.Account, Brarovo.Data.Account>(cache, source.Account);
      // This assigns the source's list reference, so later changes to source.Values show up here
      // too.
      Values = source.Values;
      Active = source.Active;
    }
  }
  [CashServerDataClass]
  public sealed class BankTransactionDetails : Brarovo.CashServer.Services.Data.Payment.IBankTransactionDetails {
    public System.Decimal Amount { get; init; }
    /// <summary>
    /// Defaults to an empty string, so an instance made through the private constructor never holds
    /// null here.
    /// </summary>
    public System.String CurrencyCode { get; init; } = string.Empty;
    /// <summary>
    /// Defaults to an empty string, so an instance made through the private constructor never holds
    /// null here.
    /// </summary>
    public System.String InitiatedAt { get; init; } = string.Empty;
    [Brarovo.Framework.Data.DontSerializeIfDefaultValueAttribute]
    public System.String OperationKind { get; init; }
    [Brarovo.Framework.Data.DontSerializeIfDefaultValueAttribute]
    public System.String ProviderTransactionId { get; init; }
    [Brarovo.Framework.Data.DontSerializeIfDefaultValueAttribute]
    public System.String Rrn { get; init; }
    [Brarovo.Framework.Data.DontSerializeIfDefaultValueAttribute]
    public System.String AuthCode { get; init; }
    [Brarovo.Framework.Data.DontSerializeIfDefaultValueAttribute]
    public System.String TerminalId { get; init; }
    [Brarovo.Framework.Data.DontSerializeIfDefaultValueAttribute]
    public System.String AcquirerId { get; init; }
    [Brarovo.Framework.Data.DontSerializeIfDefaultValueAttribute]
    public System.String MerchantId { get; init; }
    [Brarovo.Framework.Data.DontSerializeIfDefaultValueAttribute]
    public System.String PaymentChannel { get; init; }
    [Brarovo.Framework.Data.DontSerializeIfDefaultValueAttribute]
    public System.String PaymentMethod { get; init; }
    [Brarovo.Framework.Data.DontSerializeIfDefaultValueAttribute]
    public System.String PaymentSystem { get; init; }
    [Brarovo.Framework.Data.DontSerializeIfDefaultValueAttribute]
    public System.String PaymentInitiationMethod { get; init; }
    [Brarovo.Framework.Data.DontSerializeIfDefaultValueAttribute]
    public System.Collections.Generic.Dictionary<System.String, System.String> Extensions { get; init; }
    private BankTransactionDetails() {}
    /// <summary>
    /// currencyCode and initiatedAt must not be null; a null for either throws
    /// ArgumentNullException. An empty string is accepted.
    /// </summary>
    public BankTransactionDetails(System.Decimal amount, System.String currencyCode, System.String initiatedAt) {
      Amount = amount;
      CurrencyCode = currencyCode ?? throw new System.ArgumentNullException(nameof(currencyCode));
      InitiatedAt = initiatedAt ?? throw new System.ArgumentNullException(nameof(initiatedAt));
    }
  }
  // Built in Brarovo.CashServer/PaymentSystem/CardPaymentItem.cs.
#if REPEAT_OF_005_CARDPAYMENTITEM
  public abstract class CardPaymentItem : PaymentItem, Brarovo.CashServer.Services.Data.ICardPaymentItem, Brarovo.CashServer.Services.Data.IPaymentItem, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<System.Guid> {
    protected CardPaymentItem() {}
    protected CardPaymentItem(System.Guid id, Brarovo.CashServer.Services.Data.IPaymentType paymentType, System.Decimal sum, System.Nullable<System.Guid> guestId)
      : base(id, paymentType, sum, guestId) {}
    /// <summary>
    /// The cast throws InvalidCastException when BaseType is not a NonCashPaymentType.
    /// </summary>
    public Brarovo.CashServer.Services.Data.IPaymentSystem PaymentSystem => ((NonCashPaymentType)BaseType).PaymentSystem;
  }
#endif
}
