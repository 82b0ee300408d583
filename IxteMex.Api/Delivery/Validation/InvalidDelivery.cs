/*
 * Pairs a delivery DTO with the message saying why it failed validation; a null for either throws
 * ArgumentNullException.
 */
using System;
using Brarovo.Data;

namespace IxteMex.Api.Delivery.Validation
{
  internal class InvalidDelivery
  {
    public DeliveryOrderDto Delivery { get; }

    public string Error { get; }

    public InvalidDelivery(DeliveryOrderDto delivery, string error)
    {
      if (delivery == null)
        throw new ArgumentNullException("delivery");

      if (error == null)
        throw new ArgumentNullException("error");

      Error = error;
      Delivery = delivery;
    }
  }
}
