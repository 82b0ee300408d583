/*
 * Holds just the number of one nondeleted preliminary order as a read-only dependency property.
 * The constructor validates the order and hands it to Update, which repeats the checks, stores the
 * order and copies its Number. Id is read live through the stored order. A null or deleted order
 * makes both throw, leaving the stored order and Number as they were.
 */
namespace IxteMex.Model.PreliminaryOrders
{
  using System;
  using System.Windows;

  using Brarovo.CashServer.Services.Data.PreliminaryOrders;
  using Brarovo.CashServer.Services.Helpers;
  using Brarovo.Framework.Data;
  using IxteMex.Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders;

  internal sealed class PreliminaryOrderNumberModel : ModelBase<PreliminaryOrderNumberModel>, IPreliminaryOrderNumberModel
  {
    private readonly static DependencyPropertyKey NumberPropertyKey =
      RegisterReadOnly((PreliminaryOrderNumberModel o) => o.Number);

    public readonly static DependencyProperty NumberProperty = NumberPropertyKey.DependencyProperty;

    private IPreliminaryOrder preliminaryOrder;        

    public PreliminaryOrderNumberModel(IPreliminaryOrder preliminaryOrder)
    {
      if (preliminaryOrder == null)
        throw new ArgumentNullException(nameof(preliminaryOrder));
      if (preliminaryOrder.Deleted)
        throw new ArgumentException("Preliminary order must be nondeleted.", nameof(preliminaryOrder));      

      Update(preliminaryOrder);
    }

    public Guid Id => preliminaryOrder.Id;

    public IPreliminaryOrder PreliminaryOrder => preliminaryOrder;

    /// <summary>
    /// Callers must filter out deleted orders before calling, since this model has no way to
    /// represent deletion.
    /// </summary>
    internal void Update(IPreliminaryOrder newPreliminaryOrder)
    {
      if (newPreliminaryOrder == null)
        throw new ArgumentNullException(nameof(newPreliminaryOrder));
      if (newPreliminaryOrder.Deleted)
        throw new ArgumentException("Preliminary order must be nondeleted.", nameof(newPreliminaryOrder));
      preliminaryOrder = newPreliminaryOrder;
      Number = preliminaryOrder.Number;
    }

    public string Number
    {
      get { return (string) GetValue(NumberProperty); }
      private set { SetValue(NumberPropertyKey, value); }
    }
  }
}
