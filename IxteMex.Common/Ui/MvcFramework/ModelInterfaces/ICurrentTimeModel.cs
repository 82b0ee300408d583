/*
 * Contract exposing the current time and day, plus four observable DateTime streams named for
 * hour, minute, five-second and one-second ticks that subscribers can attach to.
 */
using System;

#nullable enable

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// Модель отображения времени.
    /// </summary>
    public interface ICurrentTimeModel
    {
        DateTime CurrentTime { get; }

        DateTime CurrentDay { get; }

        IObservable<DateTime> HourPassedNotifications { get; }

        IObservable<DateTime> MinuteNotifications { get; }

        IObservable<DateTime> FiveSecondsNotifications { get; }

        IObservable<DateTime> OneSecondNotifications { get; }
    }
}
