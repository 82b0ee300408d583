/*
 * A main order line that extends OrderEntry with status, cooking course, delivered and printed
 * flags with their times, a guest, a pre-cheque guest number and a list of choice entries. The
 * full constructor sets cooking start time but leaves print and deliver times null. Nothing here
 * ties the flags to the times. Each ChoiceOrderItem in Choices points back through its Parent.
 */
using Brarovo.Framework.Data;
using System;

#nullable disable
namespace Brarovo.Data;

[DataClass("OrderItem")]
public class OrderItem : OrderEntry
{
    /// <summary>
    /// OrderItemStatus is a class, so this stays null when built with the id-only constructor.
    /// </summary>
    private OrderItemStatus status;
    private CookingCourse cookingCourse;
    private bool delivered;
    private bool printed;
    private DateTime? cookingStartTime;
    private DateTime? printTime;
    private DateTime? deliverTime;
    /// <summary>
    /// Created once and exposed getter-only, so it is never null, and choices are added to this
    /// list in place.
    /// </summary>
    [NotNullField]
    [HasDefaultValue]
    private readonly EntityList<ChoiceOrderItem> choices = new EntityList<ChoiceOrderItem>();
    private OrderGuest guest;
    /// <summary>
    /// Neither constructor sets it, so it is 1 until changed through the setter.
    /// </summary>
    [HasDefaultValue]
    private int prechequeGuestNum = 1;

    protected OrderItem()
    {
    }

    public OrderItem(
      Guid id,
      Product dish,
      decimal? amount,
      decimal? fixedPrice,
      OrderDeletionMethod delMethod,
      RemovalType removalType,
      OrderItemStatus status,
      CookingCourse cookingCourse,
      bool delivered,
      bool printed,
      DateTime? cookingStartTime,
      OrderGuest guest)
      : base(id, dish, amount, fixedPrice, delMethod, removalType)
    {
      this.status = status;
      this.cookingCourse = cookingCourse;
      this.delivered = delivered;
      this.printed = printed;
      this.cookingStartTime = cookingStartTime;
      this.guest = guest;
    }

    public OrderItem(Guid id)
      : base(id)
    {
    }

    public OrderItemStatus Status
    {
      get => this.status;
      set => this.status = value;
    }

    public CookingCourse CookingCourse
    {
      get => this.cookingCourse;
      set => this.cookingCourse = value;
    }

    public bool Delivered
    {
      get => this.delivered;
      set => this.delivered = value;
    }

    public bool Printed
    {
      get => this.printed;
      set => this.printed = value;
    }

    public DateTime? CookingStartTime
    {
      get => this.cookingStartTime;
      set => this.cookingStartTime = value;
    }

    public DateTime? PrintTime
    {
      get => this.printTime;
      set => this.printTime = value;
    }

    public DateTime? DeliverTime
    {
      get => this.deliverTime;
      set => this.deliverTime = value;
    }

    public EntityList<ChoiceOrderItem> Choices => this.choices;

    public OrderGuest Guest
    {
      get => this.guest;
      set => this.guest = value;
    }

    public int PrechequeGuestNum
    {
      get => this.prechequeGuestNum;
      set => this.prechequeGuestNum = value;
    }
}
