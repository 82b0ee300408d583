/*
 * Guest entity on an order with an optional name and a nullable place number.
 */
using Brarovo.Framework.Data;
using System;

#nullable disable
namespace Brarovo.Data;

[DataClass("OrderGuest")]
public class OrderGuest : Entity
{
    private string name;
    /// <summary>
    /// Starts at 0, not null, under every constructor. Null can only come later through the setter.
    /// </summary>
    [HasDefaultValue]
    private int? place = new int?(0);

    protected OrderGuest()
    {
    }

    public OrderGuest(Guid id, string name)
      : base(id)
    {
      this.name = name;
    }

    public OrderGuest(Guid id)
      : base(id)
    {
    }

    public string Name
    {
      get => this.name;
      set => this.name = value;
    }

    public int? Place
    {
      get => this.place;
      set => this.place = value;
    }
}
