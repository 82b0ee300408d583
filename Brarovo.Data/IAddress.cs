namespace Brarovo.Data
{
    /// <summary>
    /// Read view of a delivery address: the street, the parts of the house and the external
    /// cartography id that the cash server copies into its own address records.
    /// </summary>
    public interface IAddress
    {
        string Line1 { get; }

        string Line2 { get; }

        string House { get; }

        string Building { get; }

        string Flat { get; }

        string Entrance { get; }

        string Floor { get; }

        string Doorphone { get; }

        string Index { get; }

        string ExternalCartographyId { get; }

        string AdditionalInfo { get; }

        /// <summary>Title shown for the address in search hints.</summary>
        string HintTitle { get; }

        /// <summary>Line shown under the hint title.</summary>
        string HintSubtitle { get; }

        Street Street { get; }
    }
}
