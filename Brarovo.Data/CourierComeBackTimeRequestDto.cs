/*
 * Request that pairs a terminal address with a map from courier to order. The map is created with
 * the object and filled in place through its getter. The address starts as an empty string and its
 * setter rejects null.
 */
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;

#nullable disable
namespace Brarovo.Data;

[DataClass("CourierComeBackTimeRequestDto")]
public class CourierComeBackTimeRequestDto
{
    /// <summary>
    /// CourierDto shows no Equals or GetHashCode override, so keys match by reference: two couriers
    /// with the same id are separate entries.
    /// </summary>
    [NotNullField]
    [HasDefaultValue]
    private readonly Dictionary<CourierDto, OrderDto> couriersWithOrder = new();
    [NotNullField]
    [HasDefaultValue]
    private string terminalAddress = "";

    protected CourierComeBackTimeRequestDto()
    {
    }

    public CourierComeBackTimeRequestDto(string terminalAddress)
    {
      // Stores the argument directly, without going through the setter's null check.
      this.terminalAddress = terminalAddress;
    }

    public Dictionary<CourierDto, OrderDto> CouriersWithOrder => this.couriersWithOrder;

    public string TerminalAddress
    {
      get => this.terminalAddress;
      set
      {
        string str = value;
        if (!(str == null))
        {
          this.terminalAddress = str;
        }
        else
        {
          ArgumentNullException e = new ArgumentNullException(nameof (value), "Unable to assign null to property marked as NotNull");
          throw e;
        }
      }
    }
}
