/*
 * Keeps a view of one preliminary order in sync with change notifications for it. The constructor
 * filters FrontEntityChanged events by the order's id and turns a removal or a deleted entity into
 * null. It routes each result to Update, after first calling Update with the given order. A null
 * makes Update mark the model Deleted and empty the list; otherwise Update refreshes Number,
 * CreateTime and the flattened items.
 */
namespace IxteMex.Model.PreliminaryOrders
{
  using System;
  using System.Reactive;
  using System.Reactive.Linq;
  using System.Windows;

  using Brarovo.CashServer.Services;
  using Brarovo.CashServer.Services.Data;
  using Brarovo.CashServer.Services.Data.PreliminaryOrders;
  using Brarovo.Framework.Common;
  using IxteMex.Common.Ui.Core.Collections;
  using IxteMex.Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders;

  internal sealed class PreliminaryOrderDetailsModel :
    DisposableModelBase<PreliminaryOrderDetailsModel>,
    IPreliminaryOrderDetailsModel
  {
    private static readonly DependencyPropertyKey NumberPropertyKey =
      RegisterReadOnly((PreliminaryOrderDetailsModel o) => o.Number);

    public static readonly DependencyProperty NumberProperty = NumberPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey DeletedPropertyKey =
      RegisterReadOnly((PreliminaryOrderDetailsModel o) => o.Deleted, false);

    public static readonly DependencyProperty DeletedProperty = DeletedPropertyKey.DependencyProperty;

    /// <summary>
    /// Flat list in which each product is followed directly by its modifiers; outside code sees it
    /// only through its read-only view.
    /// </summary>
    private readonly ObservableCollectionEx<IPreliminaryOrderItemModel> itemsLinear;

    private IPreliminaryOrder preliminaryOrder;

    public PreliminaryOrderDetailsModel(IPreliminaryOrder preliminaryOrder)
    {
      if (preliminaryOrder == null)
        throw new ArgumentNullException(nameof(preliminaryOrder));
      if (preliminaryOrder.Deleted)
        throw new ArgumentException("Preliminary order must be nondeleted.", nameof(preliminaryOrder));
      this.preliminaryOrder = preliminaryOrder;

      itemsLinear = new ObservableCollectionEx<IPreliminaryOrderItemModel>();

      // The id is copied once because the preliminaryOrder field is replaced on every update and
      // becomes null after deletion, while the filter below must keep matching the same order.
      var orderId = preliminaryOrder.Id;

      // ObserveOn makes Update, which sets dependency properties and rebuilds the bound
      // collection, run on the UI dispatcher scheduler instead of on the thread that raised the
      // event.
      var orderChanges =
        FrontEntityChanged<IPreliminaryOrder>.Observable
          .Where(args => args.Entity.Id == orderId)
          .Select(
            args => (args.EventType == EntityEventType.Removed || args.Entity.Deleted) ? null : args.Entity)
          .SkipAfter(obj => obj == null)
          .ObserveOn(UiDispatcher.DispatcherScheduler);

      AddDisposable(
        orderChanges.Subscribe(
          Update
        )
      );

      Update(preliminaryOrder);
    }

    public IReadOnlyObservableCollection<IPreliminaryOrderItemModel> ItemsLinear
    {
      get { return itemsLinear.ReadOnlyView; }
    }

    /// <summary>
    /// Returns null once the order has been reported removed or deleted.
    /// </summary>
    public IPreliminaryOrder PreliminaryOrder
    {
      get { return preliminaryOrder; }
    }

    public DateTime CreateTime { get; private set; }

    /// <summary>
    /// A null order means deleted: the item list is emptied and Number and CreateTime keep their
    /// last values.
    /// </summary>
    private void Update(IPreliminaryOrder newPreliminaryOrder)
    {
      preliminaryOrder = newPreliminaryOrder;
      if (newPreliminaryOrder == null)
      {
        Deleted = true;
        itemsLinear.Clear();
        return;
      }
      Number = preliminaryOrder.Number;
      CreateTime = preliminaryOrder.CreateTime;
      // The list is rebuilt from scratch inside one InTransaction scope; product A with modifiers
      // m1 and m2, followed by product B, gives A, m1, m2, B.
      using (itemsLinear.InTransaction())
      {
        itemsLinear.Clear();
        foreach (var item in preliminaryOrder.Products)
        {
          itemsLinear.Add(new PreliminaryOrderProductItemModel(item));
          foreach (var modifier in item.Modifiers)
            itemsLinear.Add(new PreliminaryOrderModifierItemModel(modifier));
        }
      }
    }

    public string Number
    {
      get { return (string) GetValue(NumberProperty); }
      private set { SetValue(NumberPropertyKey, value); }
    }

    /// <summary>
    /// Starts false and is only ever set to true, by Update on a null order.
    /// </summary>
    public bool Deleted
    {
      get { return (bool) GetValue(DeletedProperty); }
      private set { SetValue(DeletedPropertyKey, value); }
    }
  }
}
