/*
 * Server-side payment method holding a localizable name, a short name and the cash, non-cash,
 * prepay, postpay and consideration flags. ConvertFrom is the only shown code that sets these
 * members, because every flag has a private setter.
 */
using System;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

#nullable enable
namespace Brarovo.CashServer.PaymentSystem;

[ServerRootEntity]
public sealed class PaymentMethod : ServerEntity, IRmsAssignable<Brarovo.Data.PaymentMethod>, IPaymentMethod, IServerEntity, IRootEntity, IEntity, IWithId<global::System.Guid>
{
    private global::Brarovo.CashServer.Services.Data.LocalizableString name;
    private string? shortName;
    [DontSerializeIfDefaultValue]
    public bool IsCash { get; private set; }
    [DontSerializeIfDefaultValue]
    public bool IsNonCash { get; private set; }
    [DontSerializeIfDefaultValue]
    public bool IsPrepay { get; private set; }
    [DontSerializeIfDefaultValue]
    public bool IsPostpay { get; private set; }
    [DontSerializeIfDefaultValue]
    public bool IsConsideration { get; private set; }

    /// <summary>
    /// Reads the common persisted fields first, then copies each flag one-to-one from the matching
    /// source property. The name is converted into a LocalizableString.
    /// </summary>
    public void ConvertFrom(Brarovo.Data.PaymentMethod? source, IDeserializationContext? cache)
    {
        ReadPersistedEntityFields(source);
        name = global::Brarovo.CashServer.Services.Data.LocalizableString.FromLocalizableValue(source.Name);
        shortName = source.ShortName;
        IsCash = source.Cash;
        IsNonCash = source.NonCash;
        IsPrepay = source.Prepay;
        IsPostpay = source.Postpay;
        IsConsideration = source.Consideration;
    }
}
#nullable disable
