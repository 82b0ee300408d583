/*
 * Declares a settable address contract: street lines and house details as strings, plus an
 * optional region id and a structured street.
 */
namespace Brarovo.Data
{
    public interface IAddressDto
    {
        string Line1 { get; set; }

        string Line2 { get; set; }

        string House { get; set; }

        string Building { get; set; }

        string Flat { get; set; }

        string Entrance { get; set; }

        string Floor { get; set; }

        string Doorphone { get; set; }

        string Index { get; set; }

        string ExternalCartographyId { get; set; }

        string AdditionalInfo { get; set; }

        /// <summary>
        /// RegionId is a nullable Guid, so an address can carry a RegionName without an id.
        /// </summary>
        System.Guid? RegionId { get; set; }

        string RegionName { get; set; }

        StreetDto Street { get; set; }
    }
}
