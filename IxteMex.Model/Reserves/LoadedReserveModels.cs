/*
 * Keeps one shared set of reserve models in memory for two views: a selected-date view and a
 * current-day view. ReservesData maps every known reserve entity's id to its interval. It loads
 * models for reserves that intersect a requested period, plus problematic ones at Init, and drops
 * removable models that fall outside all periods. LoadedReserveModels connects these to their
 * sources: period changes, UI entity events, customer changes and minute ticks. Construct it, call
 * Init once, and Dispose it to end subscriptions before the models go.
 */
namespace IxteMex.Model.Reserves
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using System.Reactive;
  using System.Reactive.Disposables;
  using System.Reactive.Linq;
  using Brarovo.Common;
  using Brarovo.Framework.Common;
  using IxteMex.Common.Ui.Core.Collections;
  using IxteMex.Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
  using Wintellect.PowerCollections;
  using Brarovo.CashServer.Services;
  using Brarovo.CashServer.Services.Data;
  using Brarovo.CashServer.Services.Extensions;

  /// <summary>
  /// Загруженные модели бронирований
  /// </summary>
  internal sealed class LoadedReserveModels : IDisposable
  {
    /// <summary>
    /// Была ли вызвана <see cref="Init"/>
    /// </summary>
    private bool inited;

    /// <summary>
    /// Данные бронирований
    /// </summary>    
    private readonly ReservesData reservesData;

    /// <summary>
    /// Бронирования на выбранную дату
    /// </summary>
    private readonly SelectedDateReservesModel selectedDateReserves;

    /// <summary>
    /// Бронирования на текущие сутки
    /// </summary>
    private readonly CurrentDateReservesModel currentDateReserves;

    /// <summary>
    /// Подписки
    /// </summary>
    private readonly CompositeDisposable subscriptions;

    /// <summary>
    /// Конструктор.
    /// </summary>    
    [SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
    internal LoadedReserveModels()
    {
      // Both views are built over the same read-only collection, so reservesData must exist first
      // and both views see the same model instances.
      reservesData = new ReservesData();
      selectedDateReserves = new SelectedDateReservesModel(reservesData.Reserves);
      currentDateReserves = new CurrentDateReservesModel(reservesData.Reserves);

      // A period change in either view sends the current periods of both, so models the other view
      // still needs are kept; the emitted value itself is ignored.
      var periodChanged = selectedDateReserves.PeriodChangedObservable.Merge(currentDateReserves.PeriodChangedObservable);

      var reservesSubscription =
        periodChanged
          .Subscribe(pair => reservesData.ChangeCurrentInterval(new[] { currentDateReserves.Period, selectedDateReserves.Period }));

      var reservesChangesSubscription = 
        UiFrontEntityChanged<IReserveEntity>.UiDispatcherObservable
          .Subscribe(e => reservesData.ReserveChanged(e.Entity, e.EventType));

      // CustomerChanges emits batches; SelectMany flattens them so each customer is handled on its
      // own, after ObserveOn has moved delivery to the dispatcher scheduler.
      var customerRelated =
        ServiceFactory.Instance.CommonEntities.CustomerChanges.ObserveOn(UiDispatcher.DispatcherScheduler)
                                                              .SelectMany(a => a)
                                                              .Subscribe(customer => reservesData.CustomerChanged(customer));

      // Each minute notification moves the current-day window; at 12:00 on the 10th it becomes
      // 12:00 on the 9th up to NudgeDown of 12:00 on the 11th.
      var timersSubscription = ModelFactoryBase.Instance.CurrentTime.MinuteNotifications
        .Select(GetCurrentDateReservesInterval)
        .Subscribe(interval => currentDateReserves.SetInterval(interval.Start, interval.End));

      subscriptions = new CompositeDisposable
      {
        reservesSubscription,
        reservesChangesSubscription,
        customerRelated,
        timersSubscription,
      };
    }

    /// <summary>
    /// Инициализация.
    /// </summary>
    internal void Init()
    {
      // A second call throws rather than loading the problematic reserves again.
      if (inited)
      {
        throw new InvalidOperationException("LoadedReserveModels already inited");
      }
      inited = true;      
      reservesData.Init();
      // The first window is set here from the clock, because the timer subscription only reacts to
      // later minute notifications.
      var interval = GetCurrentDateReservesInterval(DateTime.Now);
      currentDateReserves.SetInterval(interval.Start, interval.End);
    }

#region IDisposable

    /// <summary>
    /// Освободить ресурсы.
    /// </summary>
    public void Dispose()
    {
      // Subscriptions are disposed first so no event reaches models that are being disposed.
      subscriptions.Dispose();
      currentDateReserves.Dispose();
      selectedDateReserves.Dispose();
      reservesData.Dispose();
    }

#endregion

#region Бронирования

    /// <summary>
    /// Бронирования на выбранную дату.
    /// </summary>
    internal ISelectedDateReservesModel SelectedDateReserves
    {
      get { return selectedDateReserves; }
    }

    /// <summary>
    /// Бронирования на текущие сутки.
    /// </summary>
    internal ICurrentDateReservesModel CurrentDateReserves
    {
      get { return currentDateReserves; }
    }

#endregion
    private static Interval<DateTime> GetCurrentDateReservesInterval(DateTime now)
    {
      // The window spans one day either side of now, with the end passed through NudgeDown.
      return new Interval<DateTime>(now.AddDays(-1), now.AddDays(+1).NudgeDown());
    }
    /// <summary>
    /// Данные бронирований
    /// </summary>
    private sealed class ReservesData : IDisposable
    {
      /// <summary>
      /// The models currently loaded, looked up by entity id through TryGetById and ContainsId.
      /// </summary>
      private readonly EntityObservableSet<IReserveModel> reserves = new EntityObservableSet<IReserveModel>();

      /// <summary>
      /// The interval of every known reserve entity, loaded or not; ChangeCurrentInterval uses it
      /// to decide what to load.
      /// </summary>
      private readonly Dictionary<Guid, Interval<DateTime>> reserveIdToInterval;

      /// <summary>
      /// Lets CustomerChanged reach every loaded model of a customer; it must be updated wherever a
      /// model is added to or removed from reserves.
      /// </summary>
      private readonly MultiDictionary<Guid, IReserveModel> reservesByCustomerId =
        new MultiDictionary<Guid, IReserveModel>(false);

      /// <summary>
      /// Starts empty and is replaced as a whole by ChangeCurrentInterval, which stores it before
      /// ReserveIsRemovable reads it.
      /// </summary>
      private Interval<DateTime>[] currentIntervals = new Interval<DateTime>[0];

      #region Конструктор, Init

      /// <summary>
      /// Конструктор.
      /// </summary>
      internal ReservesData()
      {
        // Intervals are read once for all entities here, and ReserveChanged keeps them current
        // afterwards.
        reserveIdToInterval = ServiceFactory.Instance.FrontEntities.GetAll<IReserveEntity>()
                                                                   .ToDictionary(reserve => reserve.Id, reserve => reserve.GetInterval());
      }

      /// <summary>
      /// Инициализация.
      /// </summary>
      internal void Init()
      {
        // Problematic reserves are loaded whatever their date.
        var problematicReserves = ServiceFactory.Instance.FrontEntities.GetAll<IReserveEntity>()
                                                                       .Where( reserve => reserve.IsProblematic());

        AddReserveModelsFor(problematicReserves.ToList());
      }

      #endregion
      #region IDisposable

      /// <summary>
      /// Освободить ресурсы.
      /// </summary>
      public void Dispose()
      {
        reserves.DisposeItemsAndClear();
      }

      #endregion

      #region Бронирования

      /// <summary>
      /// Бронирования.
      /// </summary>
      internal IReadOnlyObservableCollection<IReserveModel> Reserves
      {
        get { return reserves.ReadOnlyView; }
      }

      /// <summary>
      /// Изменилось бронирование.
      /// </summary>
      /// <remarks>Вызывается после события изменения сущности на агрегаторе событий уровня UI</remarks>
      internal void ReserveChanged(IReserveEntity reserve, EntityEventType eventType)
      {
        // A removal drops the interval and, if a model is loaded, removes it from both indexes
        // before disposing it.
        if (eventType == EntityEventType.Removed)
        {
          reserveIdToInterval.Remove(reserve.Id);
          var reserveModel = reserves.TryGetById(reserve.Id);
          if (reserveModel != null)
          {
            reservesByCustomerId.Remove(reserveModel.Customer.Id, reserveModel);
            reserves.RemoveAndDispose(reserveModel);
          }

          return;
        }

        // Other events record the new interval, then update a loaded model in place (the cast
        // expects ReserveModel) or create one even outside the periods. The next
        // ChangeCurrentInterval may then remove that model.
        reserveIdToInterval[reserve.Id] = reserve.GetInterval();

        var reservemodel = reserves.TryGetById(reserve.Id);
        if (reservemodel != null)
        {
          ((ReserveModel)reservemodel).Update(reserve);
          return;
        }

        var newReserve = ModelFactoryBase.Instance.CreateReserve(reserve, null);
        reserves.Add(newReserve);
        reservesByCustomerId.Add(newReserve.Customer.Id, newReserve);
      }

      /// <summary>
      /// Обновили гостя
      /// </summary>
      internal void CustomerChanged(ICustomerEntity customer)
      {
        reservesByCustomerId[customer.Id].ForEach(reserve => ((ReserveModel)reserve).UpdateCustomer(customer));
      }

      /// <summary>
      /// Изменился запрашиваемый интервал
      /// </summary>
      internal void ChangeCurrentInterval(Interval<DateTime>[] intervals)
      {
        currentIntervals = intervals;

        // The list is built first so the set is not changed while being enumerated.
        var reservesToRemove = reserves.Where(ReserveIsRemovable).ToList();
        // More than four removals are grouped in one transaction; five removals make one
        // transaction, four are applied one by one.
        using ((reservesToRemove.Count > 4) ? reserves.InTransaction() : Disposable.Empty)
        {
          reservesToRemove.ForEach(reserve => reservesByCustomerId.Remove(reserve.Customer.Id, reserve));
          reserves.RemoveAndDispose(reservesToRemove);
        }

        // Picks ids that have no loaded model and whose interval meets any requested interval. For
        // example, a reserve on the 20th is picked when the selected period covers the 20th.
        var reservesToAddIds = reserveIdToInterval.Where(kvp => !reserves.ContainsId(kvp.Key))
                                                  .Where(kvp => currentIntervals.Any(interval => interval.Intersects(kvp.Value)))
                                                  .Select(kvp => kvp.Key)
                                                  .ToList();

        AddReserveModelsFor(ServiceFactory.Instance.FrontEntities.TryGetByIds<IReserveEntity>(reservesToAddIds).ToList());
      }

      #endregion

      private void AddReserveModelsFor(ICollection<IReserveEntity> reservesToAdd)
      {
        // Uses the same threshold of more than four as removal for grouping additions into a
        // transaction.
        using ((reservesToAdd.Count > 4) ? reserves.InTransaction() : Disposable.Empty)
        {
          foreach (var reserve in reservesToAdd)
          {
            var newReserve = ModelFactoryBase.Instance.CreateReserve(reserve, null);
            reservesByCustomerId.Add(newReserve.Customer.Id, newReserve);
            reserves.Add(newReserve);
          }
        }
      }

      /// <summary>
      /// Можно ли бронирование удалить из списка?
      /// </summary>
      /// <param name="reserve">Бронирование</param>
      private bool ReserveIsRemovable(IReserveModel reserve)
      {
        // A model is removable only if CanDelete holds, no requested period meets the span
        // DateTime to DateTime plus Duration, and this terminal holds no lock on it. A 10:00
        // reserve lasting two hours stays while any period touches 10:00 to 12:00.
        return reserve.CanDelete
               && currentIntervals.All(
                 period => !period.Intersects(reserve.DateTime, (reserve.DateTime + reserve.Duration)))
               && !ServiceFactory.Instance.Locks.IsLockedByCurrentTerminal(reserve.Id);
      }
    }
  }
}
