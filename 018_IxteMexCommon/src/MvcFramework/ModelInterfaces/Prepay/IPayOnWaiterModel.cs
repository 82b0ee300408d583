/*
 * Prepay model variant that adds only an informational text for display.
 */
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Prepay
{
  public interface IPayOnWaiterModel : IPrepayModelBase, IDisposable
  {
    string InfoText { get; }
  }
}
