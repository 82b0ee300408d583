/*
 * Clock source: current time and day, plus observables named for minute, five-second and
 * one-second notifications.
 */
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface ICurrentTimeModel
    {
        DateTime CurrentTime { get; }
        DateTime CurrentDay { get; }

        IObservable<DateTime> MinuteNotifications { get; }
        IObservable<DateTime> FiveSecondsNotifications { get; }

        IObservable<DateTime> OneSecondNotifications { get; }
    }
}
