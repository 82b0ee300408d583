/*
 * Carries the data for creating a new address and a new street as plain mutable properties with no
 * validation. The address keeps street and city names as text alongside the street id and region.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
  public sealed class CreateNewAddressModel
  {
    public string Line1 { get; set; }
    public string Line2 { get; set; }
    public string House { get; set; }
    public string Building { get; set; }
    public string Flat { get; set; }
    public string Entrance { get; set; }
    public string Floor { get; set; }
    public string Doorphone { get; set; }
    public string Index { get; set; }
    public string ExternalCartographyId { get; set; }
    public string AdditionalInfo { get; set; }
    /// <summary>
    /// Stays Guid.Empty until a caller sets it.
    /// </summary>
    public Guid StreetId { get; set; }
    public IRegion Region { get; set; }
    public bool IsMain { get; set; }

    public string StreetName { get; set; }

    public string CityName { get; set; }
  }

  public sealed class CreateNewStreetModel
  {
    public string Name { get; set; }
    public ICity City { get; set; }
  }
}
