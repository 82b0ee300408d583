/*
 * One stop on a courier route: the order it serves, a required time and an optional delivery
 * window. RouteDto keeps these in its Path collection.
 */
using Brarovo.Framework.Data;
using System;

#nullable disable
namespace Brarovo.Data;

[DataClass("LegDto")]
public class LegDto
{
    private Guid orderId;
    private DateTime time;
    private DateTime? deliveryIntervalEnd;
    private DateTime? deliveryIntervalStart;

    protected LegDto()
    {
    }

    /// <summary>
    /// The window parameters come end first, then start. Both are DateTime?, so swapping them at a
    /// call site still compiles.
    /// </summary>
    public LegDto(Guid orderId, DateTime time, DateTime? deliveryIntervalEnd, DateTime? deliveryIntervalStart)
    {
      this.orderId = orderId;
      this.time = time;
      this.deliveryIntervalEnd = deliveryIntervalEnd;
      this.deliveryIntervalStart = deliveryIntervalStart;
    }

    /// <summary>
    /// Leaves both window bounds null.
    /// </summary>
    public LegDto(Guid orderId, DateTime time)
    {
      this.orderId = orderId;
      this.time = time;
    }

    public Guid OrderId
    {
      get => this.orderId;
      set => this.orderId = value;
    }

    public DateTime Time
    {
      get => this.time;
      set => this.time = value;
    }

    public DateTime? DeliveryIntervalEnd
    {
      get => this.deliveryIntervalEnd;
      set => this.deliveryIntervalEnd = value;
    }

    public DateTime? DeliveryIntervalStart
    {
      get => this.deliveryIntervalStart;
      set => this.deliveryIntervalStart = value;
    }
}
