using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;

namespace IxteMex.Model.Reserves
{
    /// <summary>
    /// The reserves around the present moment (the loader keeps the window a day either side of
    /// now), and those whose time to prepare the table has come.
    /// </summary>
    internal sealed class CurrentDateReservesModel : ReservesInTimeWindowModelBase<CurrentDateReservesModel>, ICurrentDateReservesModel
    {
        private static readonly DependenciesTracker<CurrentDateReservesModel> Tracker;
        private readonly ReadOnlyFilterCollection<IReserveModel> reservesForNotification;

        private static readonly DependencyPropertyKey ReservesCountPropertyKey = RegisterReadOnly(o => o.ReservesCount);
        public static readonly DependencyProperty ReservesCountProperty = ReservesCountPropertyKey.DependencyProperty;

        static CurrentDateReservesModel()
        {
            Tracker = new DependenciesTracker<CurrentDateReservesModel>()
                .AddDependency(ReservesCountPropertyKey, o => o.Reserves.Count, ObjectPath.Create<CurrentDateReservesModel>(o => o.Reserves));
        }

        internal CurrentDateReservesModel(IReadOnlyObservableCollection<IReserveModel> allReserves)
            : base(allReserves)
        {
            // Rechecked when a reserve's status or time status (RemindTimeComes follows it)
            // changes, and each time the window moves (every minute).
            reservesForNotification = AddDisposable(ReadOnlyFilterCollection<IReserveModel>.Create(Reserves,
                reserve => reserve.Status == ReserveStatus.New && reserve.RemindTimeComes,
                PeriodChangedObservable.Select(_ => Unit.Default),
                ObjectPath.Create<IReserveModel>(reserve => reserve.Status),
                ObjectPath.Create<IReserveModel>(reserve => reserve.TimeStatus)));
            StartTracking(Tracker);
        }

        public IReadOnlyObservableCollection<IReserveModel> ReservesForNotification => reservesForNotification;

        public int ReservesCount => (int)GetValue(ReservesCountProperty);
    }
}
