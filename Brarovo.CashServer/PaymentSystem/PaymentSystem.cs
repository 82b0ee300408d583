/*
 * Server-side payment system built from its Brarovo.Data counterpart. ConvertFrom reads the common
 * persisted fields, then resolves the account, activation products and replenish product through
 * the deserialization context, so those references are server entities instead of data objects. It
 * also copies the name, the NdsPercent value and the External flag. ConvertTo goes the other way
 * but only asks a helper for an entity with the common fields.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

#nullable enable
namespace Brarovo.CashServer.PaymentSystem;

[ServerRootEntity]
public sealed class PaymentSystem : ServerEntity, IRmsAssignable<Brarovo.Data.PaymentSystem>, IRmsCompatible<Brarovo.Data.PaymentSystem>, IPaymentSystem, IServerEntity, IRootEntity, IEntity, IWithId<global::System.Guid>
{
    private global::Brarovo.CashServer.Services.Data.LocalizableString name;
    [DefaultCollectionItemType(typeof(Data.Product))]
    private readonly List<global::Brarovo.CashServer.Services.Data.IProduct> activationProducts = new List<global::Brarovo.CashServer.Services.Data.IProduct>();
    public string Name => name.Value;
    public List<global::Brarovo.CashServer.Services.Data.IProduct> ActivationProducts => activationProducts;
    [DefaultType(typeof(Data.Product))]
    public global::Brarovo.CashServer.Services.Data.IProduct? ReplenishProduct { get; private set; }
    [DefaultType(typeof(Data.Account))]
    public global::Brarovo.CashServer.Services.Data.IAccount? Account { get; private set; }
    public decimal Nds { get; private set; }
    public bool IsExternal { get; private set; }

    public void ConvertFrom(Brarovo.Data.PaymentSystem? source, IDeserializationContext? cache)
    {
        ReadPersistedEntityFields(source);
        name = global::Brarovo.CashServer.Services.Data.LocalizableString.FromLocalizableValue(source.Name);
        Account = cache.GetServerEntityForIfNotNull<Data.Account, Brarovo.Data.Account>(source.Account);
        // A missing NdsPercent becomes 0.
        Nds = source.NdsPercent.GetValueOrDefault();
        // The list is cleared before refilling, so converting the same source again does not
        // duplicate products.
        activationProducts.Clear();
        foreach (Brarovo.Data.Product product in source.ActivationProducts)
        {
            activationProducts.Add(cache.GetServerEntityForIfNotNull<Data.Product, Brarovo.Data.Product>(product));
        }
        ReplenishProduct = cache.GetServerEntityForIfNotNull<Data.Product, Brarovo.Data.Product>(source.ReplenishProduct);
        IsExternal = source.External;
    }

    /// <summary>
    /// Explicit interface implementation. This method itself sets none of the name, account,
    /// products, NdsPercent or External values on the result.
    /// </summary>
    Brarovo.Data.PaymentSystem IRmsCompatible<Brarovo.Data.PaymentSystem>.ConvertTo()
    {
        return this.CreatePersistedEntityWithCommonFields<Brarovo.Data.PaymentSystem>();
    }
}
#nullable disable
