/*
 * An order as used with couriers: number, id, required address, optional courier id, delivery
 * time, weight and optional predicted time. CourierComeBackTimeRequestDto uses it as a map value.
 */
using Brarovo.Framework.Data;
using System;

#nullable disable
namespace Brarovo.Data;

[DataClass("OrderDto")]
public class OrderDto
{
    private int number;
    private Guid id;
    /// <summary>
    /// Marked NotNull but, unlike the string fields, given no default, so the protected constructor
    /// leaves it null until set.
    /// </summary>
    [NotNullField]
    private LogisticAddressDto address;
    private Guid? courierId;
    private DateTime deliveryTime;
    private double weight;
    private DateTime? predictedTime;

    protected OrderDto()
    {
    }

    public OrderDto(
      int number,
      Guid id,
      LogisticAddressDto address,
      Guid? courierId,
      DateTime deliveryTime,
      double weight,
      DateTime? predictedTime)
    {
      this.number = number;
      this.id = id;
      this.address = address;
      this.courierId = courierId;
      this.deliveryTime = deliveryTime;
      this.weight = weight;
      this.predictedTime = predictedTime;
    }

    /// <summary>
    /// The short form leaves number and weight at zero and courier id and predicted time null.
    /// </summary>
    public OrderDto(Guid id, LogisticAddressDto address, DateTime deliveryTime)
    {
      this.id = id;
      this.address = address;
      this.deliveryTime = deliveryTime;
    }

    public int Number
    {
      get => this.number;
      set => this.number = value;
    }

    public Guid Id
    {
      get => this.id;
      set => this.id = value;
    }

    public LogisticAddressDto Address
    {
      get => this.address;
      // The null check lives only in this setter. Constructor arguments are stored as passed.
      set
      {
        LogisticAddressDto addressDto = value;
        if (addressDto != null)
        {
          this.address = addressDto;
        }
        else
        {
          ArgumentNullException e = new ArgumentNullException(nameof (value), "Unable to assign null to property marked as NotNull");
          throw e;
        }
      }
    }

    public Guid? CourierId
    {
      get => this.courierId;
      set => this.courierId = value;
    }

    public DateTime DeliveryTime
    {
      get => this.deliveryTime;
      set => this.deliveryTime = value;
    }

    public double Weight
    {
      get => this.weight;
      set => this.weight = value;
    }

    public DateTime? PredictedTime
    {
      get => this.predictedTime;
      set => this.predictedTime = value;
    }
}
