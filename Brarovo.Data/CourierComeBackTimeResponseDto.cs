/*
 * Response carrying a list of per-courier come-back times. The list starts null and is replaced
 * whole through the setter.
 */
using Brarovo.Framework.Data;
using System.Collections.Generic;

#nullable disable
namespace Brarovo.Data;

[DataClass("CourierComeBackTimeResponseDto")]
public class CourierComeBackTimeResponseDto
{
    private List<CourierComeBackTimeDto> couriersComeBackTimes;

    public List<CourierComeBackTimeDto> CouriersComeBackTimes
    {
      get => this.couriersComeBackTimes;
      set => this.couriersComeBackTimes = value;
    }
}
