/*
 * Delivery address in which city, street and house are required non-null strings and building is
 * optional. The three required fields start as empty strings, and their setters throw
 * ArgumentNullException on null. Building has no default and no check, so it stays null unless
 * given. OrderDto holds one of these as its Address.
 */
using Brarovo.Framework.Data;
using System;

#nullable disable
namespace Brarovo.Data;

[DataClass("LogisticAddressDto")]
public class LogisticAddressDto
{
    private string building;
    [NotNullField]
    [HasDefaultValue]
    private string city = "";
    [NotNullField]
    [HasDefaultValue]
    private string street = "";
    [NotNullField]
    [HasDefaultValue]
    private string house = "";

    protected LogisticAddressDto()
    {
    }

    /// <summary>
    /// Both constructors assign straight to the fields, so the setters' null checks do not apply to
    /// constructor arguments.
    /// </summary>
    public LogisticAddressDto(string city, string street, string house, string building)
    {
      this.city = city;
      this.street = street;
      this.house = house;
      this.building = building;
    }

    /// <summary>
    /// The three-argument form leaves Building null.
    /// </summary>
    public LogisticAddressDto(string city, string street, string house)
    {
      this.city = city;
      this.street = street;
      this.house = house;
    }

    public string City
    {
      get => this.city;
      // Only null is rejected: City = "" succeeds, while City = null throws.
      set
      {
        string str = value;
        if (!(str == null))
        {
          this.city = str;
        }
        else
        {
          ArgumentNullException e = new ArgumentNullException(nameof (value), "Unable to assign null to property marked as NotNull");
          throw e;
        }
      }
    }

    public string Street
    {
      get => this.street;
      set
      {
        string str = value;
        if (!(str == null))
        {
          this.street = str;
        }
        else
        {
          ArgumentNullException e = new ArgumentNullException(nameof (value), "Unable to assign null to property marked as NotNull");
          throw e;
        }
      }
    }

    public string House
    {
      get => this.house;
      set
      {
        string str = value;
        if (!(str == null))
        {
          this.house = str;
        }
        else
        {
          ArgumentNullException e = new ArgumentNullException(nameof (value), "Unable to assign null to property marked as NotNull");
          throw e;
        }
      }
    }

    public string Building
    {
      get => this.building;
      set => this.building = value;
    }
}
