/*
 * Copies a required guest's name once, at construction, so later changes to that guest's Name are
 * not reflected.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
  public sealed class OrderGuestInfo : IOrderItemInfoBase
  {
    public OrderGuestInfo(IBaseOrderGuest guest)
    {
      if (guest == null)
      {
        throw new ArgumentNullException("guest");
      }

      Name = guest.Name;
    }
    
    public string Name { get; }
  }
}
