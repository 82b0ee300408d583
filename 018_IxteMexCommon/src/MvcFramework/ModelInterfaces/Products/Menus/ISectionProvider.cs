/*
 * Supplies the current section on demand; SectionChangedNotifications tells consumers when to
 * fetch it again.
 */
using System;
using System.Reactive;
using IxteMex.Common.MVCFramework.ModelInterfaces.Sections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus
{
  public interface ISectionProvider
  {
    ISectionModel GetSection();

    IObservable<Unit> SectionChangedNotifications { get; }
  }
}
