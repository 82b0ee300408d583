/*
 * Exposes a Unit stream signalling that discount settings or period changed.
 */
using System;
using System.Reactive;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    public interface IDiscountPeriodChangedNotifierModel {
        IObservable<Unit> DiscountSettingsOrPeriodChanged { get; }
    }
}
