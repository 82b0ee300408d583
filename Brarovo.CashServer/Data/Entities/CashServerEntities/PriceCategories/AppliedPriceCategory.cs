/*
 * Holds the client price category applied to an order, and leaves the card and the payment event
 * info to subclasses; the manual variant reports no card and no info.
 */
using System;

using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.PriceCategories
{
  public abstract class AppliedPriceCategory : IAppliedPriceCategory
  {
    [DefaultType(typeof(ClientPriceCategory))]
    private readonly IClientPriceCategory priceCategory;

    public abstract String Card { get; }

    public abstract PriceCategoryInfo GetInfoForOrderPaymentEvent();

    protected AppliedPriceCategory(IClientPriceCategory priceCategory)
    {
      // The public path rejects null; only the parameterless constructor leaves the field null.
      if(priceCategory == null)
        throw new ArgumentNullException("priceCategory");

      this.priceCategory = priceCategory;
    }

    protected AppliedPriceCategory() { }

    public IClientPriceCategory PriceCategory
    {
      get { return priceCategory; }
    }
  }

  public sealed class ManuallyAppliedPriceCategory : AppliedPriceCategory
  {
    private ManuallyAppliedPriceCategory() { }

    public ManuallyAppliedPriceCategory(IClientPriceCategory priceCategory)
      : base(priceCategory)
    { }

    public override string Card
    {
      // A manually applied category has no card behind it, so both overrides return null.
      get { return null; }
    }

    public override PriceCategoryInfo GetInfoForOrderPaymentEvent()
    {
      return null;
    }
  }
}
