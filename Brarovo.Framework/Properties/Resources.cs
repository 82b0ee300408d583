namespace Brarovo.Framework.Properties
{
    /// <summary>The framework's strings that 013's generated Resources.Designer.cs lacks, read the same way.</summary>
    internal partial class Resources
    {
        /// <summary>The line shown where the paper is cut (a scissors mark), from the resources.</summary>
        internal static string PaperCutText => ResourceManager.GetString("PaperCutText", resourceCulture);

        /// <summary>What stands between the parts of an address written in one line.</summary>
        internal static string AddressPartsDelimiter => ResourceManager.GetString("AddressPartsDelimiter", resourceCulture);

        internal static string AddressBuildingFormat => ResourceManager.GetString("AddressBuildingFormat", resourceCulture);

        internal static string AddressEntranceFormat => ResourceManager.GetString("AddressEntranceFormat", resourceCulture);

        internal static string AddressFloorFormat => ResourceManager.GetString("AddressFloorFormat", resourceCulture);

        internal static string AddressFlatFormat => ResourceManager.GetString("AddressFlatFormat", resourceCulture);

        internal static string AddressDoorphoneFormat => ResourceManager.GetString("AddressDoorphoneFormat", resourceCulture);
    }
}
