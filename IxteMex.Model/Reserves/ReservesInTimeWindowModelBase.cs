using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;

namespace IxteMex.Model.Reserves
{
    /// <summary>
    /// The loaded reserves whose time span meets a window of dates. Moving the window is reported
    /// on <see cref="PeriodChangedObservable"/>, so the loader can load the reserves it needs.
    /// </summary>
    internal abstract class ReservesInTimeWindowModelBase<T> : DisposableModelBase<T>, IReservesInTimeWindowModelBase
        where T : ReservesInTimeWindowModelBase<T>
    {
        private readonly Subject<Interval<DateTime>> periodChanged = new Subject<Interval<DateTime>>();
        private readonly ReadOnlyFilterCollection<IReserveModel> reserves;

        private static readonly DependencyPropertyKey DateFromPropertyKey = RegisterReadOnly(o => o.DateFrom);
        public static readonly DependencyProperty DateFromProperty = DateFromPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey DateToPropertyKey = RegisterReadOnly(o => o.DateTo);
        public static readonly DependencyProperty DateToProperty = DateToPropertyKey.DependencyProperty;

        protected ReservesInTimeWindowModelBase(IReadOnlyObservableCollection<IReserveModel> allReserves)
        {
            if (allReserves == null) throw new ArgumentNullException(nameof(allReserves));

            Period = new Interval<DateTime>(DateTime.MinValue, DateTime.MinValue);
            AddDisposable(periodChanged);
            reserves = AddDisposable(ReadOnlyFilterCollection<IReserveModel>.Create(allReserves,
                reserve => Period.Intersects(reserve.DateTime, reserve.DateTime + reserve.Duration),
                periodChanged.Select(_ => Unit.Default),
                ObjectPath.Create<IReserveModel>(reserve => reserve.DateTime),
                ObjectPath.Create<IReserveModel>(reserve => reserve.Duration)));
        }

        public IReadOnlyObservableCollection<IReserveModel> Reserves => reserves;

        /// <summary>The window, as one value.</summary>
        internal Interval<DateTime> Period { get; private set; }

        /// <summary>Each new window, after the reserves were filtered by it.</summary>
        internal IObservable<Interval<DateTime>> PeriodChangedObservable => periodChanged;

        public DateTime DateFrom
        {
            get { return (DateTime)GetValue(DateFromProperty); }
            private set { SetValue(DateFromPropertyKey, value); }
        }

        public DateTime DateTo
        {
            get { return (DateTime)GetValue(DateToProperty); }
            private set { SetValue(DateToPropertyKey, value); }
        }

        public void SetInterval(DateTime dateFrom, DateTime dateTo)
        {
            if (dateTo < dateFrom) throw new ArgumentException("The window ends before it starts.", nameof(dateTo));

            Period = new Interval<DateTime>(dateFrom, dateTo);
            DateFrom = dateFrom;
            DateTo = dateTo;
            periodChanged.OnNext(Period);
        }
    }
}
