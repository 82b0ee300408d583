/*
 * Holds a mutable, change-tracked copy of a kitchen order and turns it into an immutable
 * Data.Kitchen.KitchenOrder on demand. Every property setter that receives a new value calls
 * Invalidate. Invalidate drops the cached snapshot and raises IsDirty, so the next ToKitchenOrder
 * call rebuilds the order from the current fields. Setting ManualStatus first runs
 * CheckManualStatus, which stamps the time the order first entered the matching status into
 * StatusTransitions; for Served it also queues an order cooking event on the cash server's update
 * queue. Callers read IsDirty to learn whether anything changed and call ResetIsDirtyFlag once
 * they have consumed the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Kitchen;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.EntityBuilders;

namespace Brarovo.CashServer.EntityBuilders.Kitchen {
  public sealed class KitchenOrderBuilder : IEntityBuilder {
    /// <summary>
    /// Identity and remote-origin values with no setters, fixed by whichever constructor runs.
    /// </summary>
    private readonly Guid id;
    private readonly bool isExternal;
    private readonly bool isDeliveryOrder;
    private readonly Guid remoteMainCashId;
    private readonly Guid remoteId;
    private readonly int remoteRevision;

    /// <summary>
    /// Editable state. Each field is written through its property setter, except in the
    /// IKitchenOrder constructor, which assigns the fields directly.
    /// </summary>
    private Guid baseOrderId;
    private string externalNumber;
    private int number;
    private IOrderType orderType;
    private ITable table;
    private IUser waiter;
    private string tabName;
    private DateTime lastKdsChangeTime;
    private DateTime orderOpenTime;
    private int initialGuestsCount;
    private int actualGuestsCount;
    /// <summary>
    /// Null means no manual status, and assigning null skips timestamping in CheckManualStatus.
    /// </summary>
    private OrderProcessingStatus? manualStatus;
    private bool isTopCookingPriority;
    private int cookingPriority;
    /// <summary>
    /// Typed as the interface, but CheckManualStatus and the copying constructor both treat it as
    /// Data.Kitchen.KitchenOrderStatusTransitions; the constructor's as-cast stores null for any
    /// other implementation.
    /// </summary>
    private IKitchenOrderStatusTransitions statusTransitions;
    private string originName;
    private string deliveryComment;
    private DateTime? deliveryTime;
    private Dictionary<string, ExternalDataItem> externalData;
    private Guid? groupKitchenOrderId;
    private Guid remoteOrderBaseOrderId;
    /// <summary>
    /// The item and combo lists are created once in the constructors and never replaced; only their
    /// contents change.
    /// </summary>
    private readonly IList<KitchenOrderCookingItemBuilder> items;
    private readonly IList<KitchenOrderComboBuilder> combos;

    /// <summary>
    /// Raised by OnInvalidated and lowered only by ResetIsDirtyFlag; neither constructor sets it,
    /// so a new builder starts clean.
    /// </summary>
    public bool IsDirty { get; private set; }

    /// <summary>
    /// Clears only the flag; the cached snapshot and the field values are left as they are.
    /// </summary>
    public void ResetIsDirtyFlag() {
      IsDirty =
        false;
    }

    /// <summary>
    /// Picks which timestamp a move into status should fill, and returns null when that timestamp
    /// already exists, so each time records only the first entry and later re-entries leave it
    /// untouched. A null transitions object counts as having no times. Example: moving to Late with
    /// CookingTime empty yields Cooking, while moving to Late again afterwards yields null.
    /// </summary>
    private static StatusTimeField? GetTimeToUpdate(OrderProcessingStatus status, Data.Kitchen.KitchenOrderStatusTransitions transitions) {
      // Read on every call, so a change to the kitchen setting affects the next status change
      // without rebuilding the builder.
      var IsPackedStatusEnabled = ServiceFactory.Instance.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled;
      switch (status) {
        case OrderProcessingStatus.Waiting:
          if (transitions?.WaitingTime.HasValue != true) {
            return StatusTimeField.Waiting;
          }
          break;
        case OrderProcessingStatus.Cooking:
        case OrderProcessingStatus.Late:
        case OrderProcessingStatus.CookingCompleted:
          if (transitions?.CookingTime.HasValue != true) {
            return StatusTimeField.Cooking;
          }
          break;
        case OrderProcessingStatus.Ready:
          // When the packed setting is off, Ready counts as the end of cooking and fills
          // the Cooking time; when it is on, Ready fills the Ready time instead.
          if (!IsPackedStatusEnabled) {
            if (transitions?.CookingTime.HasValue != true) {
              return StatusTimeField.Cooking;
            }
          }
          if (IsPackedStatusEnabled) {
            if (transitions?.ReadyTime.HasValue != true) {
              return StatusTimeField.Ready;
            }
          }
          break;
        // With the packed setting off, Packed fills the Ready time; with it on, Packed fills its
        // own Packed time. Example: setting off, ReadyTime empty, status Packed gives Ready.
        case OrderProcessingStatus.Packed:
          if (!IsPackedStatusEnabled) {
            if (transitions?.ReadyTime.HasValue != true) {
              return StatusTimeField.Ready;
            }
          }
          if (IsPackedStatusEnabled) {
            if (transitions?.PackedTime.HasValue != true) {
              return StatusTimeField.Packed;
            }
          }
          break;
        case OrderProcessingStatus.Served:
          if (transitions?.ServedTime.HasValue != true) {
            return StatusTimeField.Served;
          }
          break;
      }
      // Reached for statuses that have no time field and for statuses whose field is already set.
      return null;
    }

    /// <summary>
    /// Returns a new transitions object equal to current except for the one field, which is set to
    /// time; current is read but never changed. A null current yields an object whose other four
    /// times are null.
    /// </summary>
    private static Data.Kitchen.KitchenOrderStatusTransitions UpdateStatusTransition(Data.Kitchen.KitchenOrderStatusTransitions current, StatusTimeField field, DateTime time) {
      var waitingTime = current?.WaitingTime;
      var cookingTime = current?.CookingTime;
      var readyTime = current?.ReadyTime;
      var packedTime = current?.PackedTime;
      var servedTime = current?.ServedTime;
      switch (field) {
        case StatusTimeField.Waiting:
          return new Data.Kitchen.KitchenOrderStatusTransitions(time, cookingTime, readyTime, packedTime, servedTime);
        case StatusTimeField.Cooking:
          return new Data.Kitchen.KitchenOrderStatusTransitions(waitingTime, time, readyTime, packedTime, servedTime);
        case StatusTimeField.Ready:
          return new Data.Kitchen.KitchenOrderStatusTransitions(waitingTime, cookingTime, time, packedTime, servedTime);
        case StatusTimeField.Packed:
          return new Data.Kitchen.KitchenOrderStatusTransitions(waitingTime, cookingTime, readyTime, time, servedTime);
        case StatusTimeField.Served:
          return new Data.Kitchen.KitchenOrderStatusTransitions(waitingTime, cookingTime, readyTime, packedTime, time);
        default:
          // Reached only if StatusTimeField gains a member that this switch does not handle.
          throw new ArgumentOutOfRangeException(nameof(field), field, "Unknown status time field");
      }
    }
    /// <summary>
    /// Builds the current snapshot and enqueues it as an order cooking event on the cash server's
    /// update queue. Every failure is logged and swallowed, so a ManualStatus assignment that
    /// triggers this method does not throw from here.
    /// </summary>
    public void SendOrderCookingEventIfRequired() {
      try {
        // Reuses the cached snapshot if there is one; otherwise it builds a new one and caches it.
        var kitchenOrder = ToKitchenOrder();
        // No event is sent unless the order has both a manual status and a transitions record.
        if (!kitchenOrder.ManualStatus.HasValue || kitchenOrder.StatusTransitions == null) {
          return;
        }

        // The register is only checked for presence; if there are no local cash registers, the
        // event is skipped with a warning.
        var anyCashRegister = ServiceFactory.Instance.LocalDevices.CashRegisters.FirstOrDefault();
        if (anyCashRegister == null) {
          Log.WarnFormat("Cannot send OrderCookingEvent: no CashRegister available for kitchen order {0}.", Id);
          return;
        }

        // The server-side event wraps the snapshot and is converted into the Brarovo.Data form
        // that the update queue accepts.
        var orderCookingEvent = ((IRmsCompatible<Brarovo.Data.OrderCookingEvent>)new Data.Entities.Events.Server.OrderCookingEvent(kitchenOrder)).ConvertTo();
        ServiceFactory.Instance.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(orderCookingEvent);

        Log.DebugFormat("OrderCookingEvent sent for kitchen order {0} (base order {1}, status: {2}).", Id, BaseOrderId, kitchenOrder.ManualStatus);
      } catch (Exception ex) {
        Log.Error($"Failed to send OrderCookingEvent for kitchen order {Id}.", ex);
      }
    }

    public Guid Id
    {
      get {
        return
          id;
      }
    }

    public bool IsExternal
    {
      get {
        return
          isExternal;
      }
    }

    public bool IsDeliveryOrder
    {
      get {
        return
          isDeliveryOrder;
      }
    }

    public Guid RemoteMainCashId
    {
      get {
        return
          remoteMainCashId;
      }
    }

    public Guid RemoteId
    {
      get {
        return
          remoteId;
      }
    }

    public int RemoteRevision
    {
      get {
        return
          remoteRevision;
      }
    }

    /// <summary>
    /// Each settable property follows the same pattern. An equal value returns early without
    /// touching IsDirty or the cache, and a different value is stored before Invalidate is called.
    /// Interface and dictionary properties compare by reference, while strings compare by content.
    /// </summary>
    public Guid BaseOrderId
    {
      get {
        return
          baseOrderId;
      }

      set {
        if (baseOrderId == value) {
          return;
        }

        baseOrderId =
          value;
        Invalidate();
      }
    }

    public string ExternalNumber
    {
      get {
        return
          externalNumber;
      }

      set {
        if (externalNumber == value) {
          return;
        }

        externalNumber =
          value;
        Invalidate();
      }
    }

    public int Number
    {
      get {
        return
          number;
      }

      set {
        if (number == value) {
          return;
        }

        number =
          value;
        Invalidate();
      }
    }

    public IOrderType OrderType
    {
      get {
        return
          orderType;
      }

      set {
        if (orderType == value) {
          return;
        }

        orderType =
          value;
        Invalidate();
      }
    }

    public ITable Table
    {
      get {
        return
          table;
      }

      set {
        if (table == value) {
          return;
        }

        table =
          value;
        Invalidate();
      }
    }

    public IUser Waiter
    {
      get {
        return
          waiter;
      }

      set {
        if (waiter == value) {
          return;
        }

        waiter =
          value;
        Invalidate();
      }
    }

    public string TabName
    {
      get {
        return
          tabName;
      }

      set {
        if (tabName == value) {
          return;
        }

        tabName =
          value;
        Invalidate();
      }
    }

    public DateTime LastKdsChangeTime
    {
      get {
        return
          lastKdsChangeTime;
      }

      set {
        if (lastKdsChangeTime == value) {
          return;
        }

        lastKdsChangeTime =
          value;
        Invalidate();
      }
    }

    public DateTime OrderOpenTime
    {
      get {
        return
          orderOpenTime;
      }

      set {
        if (orderOpenTime == value) {
          return;
        }

        orderOpenTime =
          value;
        Invalidate();
      }
    }

    public int InitialGuestsCount
    {
      get {
        return
          initialGuestsCount;
      }

      set {
        if (initialGuestsCount == value) {
          return;
        }

        initialGuestsCount =
          value;
        Invalidate();
      }
    }

    public int ActualGuestsCount
    {
      get {
        return
          actualGuestsCount;
      }

      set {
        if (actualGuestsCount == value) {
          return;
        }

        actualGuestsCount =
          value;
        Invalidate();
      }
    }

    public OrderProcessingStatus? ManualStatus
    {
      get {
        return
          manualStatus;
      }

      set {
        // CheckManualStatus runs before the equality check, so timestamps and the Served event are
        // handled while manualStatus still holds the previous value.
        CheckManualStatus(
          value);

        if (manualStatus == value) {
          return;
        }

        manualStatus =
          value;
        Invalidate();
      }
    }
    /// <summary>
    /// When the status actually changes, stamps the current time into the transition field chosen
    /// by GetTimeToUpdate. Assigning through the StatusTransitions property replaces the object,
    /// which invalidates the snapshot and marks the builder dirty. Because the snapshot is cleared
    /// first, the Served event below is built with the new time.
    /// </summary>
    private void CheckManualStatus(OrderProcessingStatus? value) {
      if (!value.HasValue || value == manualStatus) {
        return;
      }

      // DateTime.Now gives local wall-clock time, not UTC.
      var now = DateTime.Now;

      // A transitions object of any other type becomes null here, and the update then starts from
      // empty times.
      var statusTransitions = StatusTransitions as Data.Kitchen.KitchenOrderStatusTransitions;
      var updateTime = GetTimeToUpdate(value.Value, statusTransitions);

      // Nothing changes when the matching time is already recorded or the status has no time
      // field.
      if (!updateTime.HasValue) {
        return;
      }

      StatusTransitions = UpdateStatusTransition(statusTransitions, updateTime.Value, now);

      // Only the Served status queues a cooking event. The new status is stored first so the
      // event snapshot carries it; the setter then sees an equal value and returns.
      if (value.Value == OrderProcessingStatus.Served) {
        manualStatus = value;
        SendOrderCookingEventIfRequired();
      }
    }

    public bool IsTopCookingPriority
    {
      get {
        return
          isTopCookingPriority;
      }

      set {
        if (isTopCookingPriority == value) {
          return;
        }

        isTopCookingPriority =
          value;
        Invalidate();
      }
    }

    public int CookingPriority
    {
      get {
        return
          cookingPriority;
      }

      set {
        if (cookingPriority == value) {
          return;
        }

        cookingPriority =
          value;
        Invalidate();
      }
    }

    /// <summary>
    /// Assigning this property directly never touches ManualStatus; only the ManualStatus setter
    /// fills times automatically.
    /// </summary>
    public IKitchenOrderStatusTransitions StatusTransitions
    {
      get {
        return
          statusTransitions;
      }

      set {
        if (statusTransitions == value) {
          return;
        }

        statusTransitions =
          value;
        Invalidate();
      }
    }

    public string OriginName
    {
      get {
        return
          originName;
      }

      set {
        if (originName == value) {
          return;
        }

        originName =
          value;
        Invalidate();
      }
    }

    public string DeliveryComment
    {
      get {
        return
          deliveryComment;
      }

      set {
        if (deliveryComment == value) {
          return;
        }

        deliveryComment =
          value;
        Invalidate();
      }
    }

    public DateTime? DeliveryTime
    {
      get {
        return
          deliveryTime;
      }

      set {
        if (deliveryTime == value) {
          return;
        }

        deliveryTime =
          value;
        Invalidate();
      }
    }

    public Dictionary<string, ExternalDataItem> ExternalData
    {
      get {
        return
          externalData;
      }

      set {
        if (externalData == value) {
          return;
        }

        externalData =
          value;
        Invalidate();
      }
    }

    public Guid? GroupKitchenOrderId
    {
      get {
        return
          groupKitchenOrderId;
      }

      set {
        if (groupKitchenOrderId == value) {
          return;
        }

        groupKitchenOrderId =
          value;
        Invalidate();
      }
    }

    public Guid RemoteOrderBaseOrderId
    {
      get {
        return
          remoteOrderBaseOrderId;
      }

      set {
        if (remoteOrderBaseOrderId == value) {
          return;
        }

        remoteOrderBaseOrderId =
          value;
        Invalidate();
      }
    }

    /// <summary>
    /// Returns the live list, so callers add or remove child builders on it instead of replacing
    /// it.
    /// </summary>
    public IList<KitchenOrderCookingItemBuilder> Items {
      get {
        return
          items;
      }
    }

    public IList<KitchenOrderComboBuilder> Combos {
      get {
        return
          combos;
      }
    }

    /// <summary>
    /// Creates an order with only its identity and remote values; every other scalar field keeps
    /// its default until a setter runs.
    /// </summary>
    public KitchenOrderBuilder(
      Guid id, bool isExternal, bool isDeliveryOrder, Guid remoteMainCashId, Guid remoteId, int remoteRevision) {
      this.id =
        id;
      this.isExternal =
        isExternal;
      this.isDeliveryOrder =
        isDeliveryOrder;
      this.remoteMainCashId =
        remoteMainCashId;
      this.remoteId =
        remoteId;
      this.remoteRevision =
        remoteRevision;

      // Starts with an empty dictionary so ExternalData is not null for a builder made this way.
      externalData =
        new Dictionary<string, ExternalDataItem>();
      items =
        new NotifyChangesList<KitchenOrderCookingItemBuilder>(
          this, false);
      combos =
        new NotifyChangesList<KitchenOrderComboBuilder>(
          this, false);
    }

    /// <summary>
    /// Copies every field of an existing order without calling setters, so the new builder begins
    /// with IsDirty false. A null order throws ArgumentNullException.
    /// </summary>
    public KitchenOrderBuilder(IKitchenOrder kitchenOrder) {
      if (kitchenOrder is null)
        throw new ArgumentNullException(nameof(kitchenOrder));

      // A plain order is kept as the cached snapshot, so ToKitchenOrder returns that same object
      // until the first edit. A source that is itself a builder is not cached, so its snapshot is
      // rebuilt on the first ToKitchenOrder call.
      if (!(kitchenOrder is IEntityBuilder)) {
        this.kitchenOrder =
          kitchenOrder;
      }

      id =
        kitchenOrder.Id;
      baseOrderId =
        kitchenOrder.BaseOrderId;
      isExternal =
        kitchenOrder.IsExternal;
      externalNumber =
        kitchenOrder.ExternalNumber;
      isDeliveryOrder =
        kitchenOrder.IsDeliveryOrder;
      number =
        kitchenOrder.Number;
      orderType =
        kitchenOrder.OrderType;
      table =
        kitchenOrder.Table;
      waiter =
        kitchenOrder.Waiter;
      tabName =
        kitchenOrder.TabName;
      lastKdsChangeTime =
        kitchenOrder.LastKdsChangeTime;
      orderOpenTime =
        kitchenOrder.OrderOpenTime;
      initialGuestsCount =
        kitchenOrder.InitialGuestsCount;
      actualGuestsCount =
        kitchenOrder.ActualGuestsCount;
      manualStatus =
        kitchenOrder.ManualStatus;
      isTopCookingPriority =
        kitchenOrder.IsTopCookingPriority;
      cookingPriority =
        kitchenOrder.CookingPriority;
      remoteMainCashId =
        kitchenOrder.RemoteMainCashId;
      remoteId =
        kitchenOrder.RemoteId;
      remoteRevision =
        kitchenOrder.RemoteRevision;
      originName =
        kitchenOrder.OriginName;
      deliveryComment =
        kitchenOrder.DeliveryComment;
      deliveryTime =
        kitchenOrder.DeliveryTime;
      groupKitchenOrderId =
        kitchenOrder.GroupKitchenOrderId;
      remoteOrderBaseOrderId =
        kitchenOrder.RemoteOrderBaseOrderId;
      statusTransitions =
          kitchenOrder.StatusTransitions as Data.Kitchen.KitchenOrderStatusTransitions;

      // Builds a new dictionary with the same keys and values, so adding or removing entries here
      // leaves the source order's dictionary unchanged.
      externalData =
        kitchenOrder.ExternalData
                             .ToDictionary(
                               p =>
                                 p.Key,
                               p =>
                                 p.Value);
      // Items and combos are taken from the source order's collections through GetItems and
      // GetComboItems.
      items =
        new NotifyChangesList<KitchenOrderCookingItemBuilder>(
          this,
          kitchenOrder.Items.GetItems(),
          false);
      combos =
        new NotifyChangesList<KitchenOrderComboBuilder>(
          this,
          kitchenOrder.Combos.GetComboItems(),
          false);
    }

    /// <summary>
    /// Settable by the owner; nothing in this class reads it.
    /// </summary>
    public IEntityBuilder Parent { get; set; }

    /// <summary>
    /// Public, so outside code can force a rebuild. It always raises IsDirty, even when nothing was
    /// cached.
    /// </summary>
    public void Invalidate() {
      kitchenOrder =
        null;
      OnInvalidated();
    }

    private void OnInvalidated() {
      IsDirty =
        true;
    }
    /// <summary>
    /// Cached snapshot; null means ToKitchenOrder must build a new one.
    /// </summary>
    private IKitchenOrder kitchenOrder;

    /// <summary>
    /// Returns the cached snapshot, or builds one from the current properties and caches it. Items
    /// and combos become data objects through each child builder's own conversion method.
    /// </summary>
    public IKitchenOrder ToKitchenOrder() {
      return
        kitchenOrder ??
        (kitchenOrder =
          new Data.Kitchen.KitchenOrder(
            Id, BaseOrderId, IsExternal, ExternalNumber, IsDeliveryOrder, Number, OrderType, Table, Waiter, TabName,
            LastKdsChangeTime, OrderOpenTime, InitialGuestsCount, ActualGuestsCount, ManualStatus, IsTopCookingPriority, CookingPriority,
            RemoteMainCashId, RemoteId, RemoteRevision, StatusTransitions, Items.Select(i => i.ToKitchenOrderCookingItem()),
            OriginName, DeliveryComment, DeliveryTime, ExternalData, GroupKitchenOrderId, RemoteOrderBaseOrderId, Combos.Select(i => i.ToKitchenOrderCombo())));

    }

    /// <summary>
    /// A single static logger shared by all instances.
    /// </summary>
    private static readonly log4net.ILog Log = Framework.Common.LogFactory.Instance.GetLogger(typeof(KitchenOrderBuilder));

    /// <summary>
    /// Names the five time slots of a transitions object; GetTimeToUpdate chooses a slot and
    /// UpdateStatusTransition fills it.
    /// </summary>
    private enum StatusTimeField {
      Waiting     = 0,
      Cooking     = 1,
      Ready       = 2,
      Packed      = 3,
      Served      = 4
    }
  }
}
