/*
 * Exposes an IObservable of Unit, whose signals carry no data and only mark that a change
 * occurred.
 */
using System;
using System.Reactive;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IDiscountPeriodChangedNotifierModel
	{
		IObservable<Unit> DiscountSettingsOrPeriodChanged { get; }
	}
}
