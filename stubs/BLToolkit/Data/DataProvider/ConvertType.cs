// Stand-in for BLToolkit.Data.DataProvider.ConvertType: what DataProviderBase.Convert turns a name into.
namespace BLToolkit.Data.DataProvider
{
    public enum ConvertType
    {
        NameToQueryParameter,
        NameToCommandParameter,
        NameToQueryField,
        NameToQueryTable,
        ParameterToName
    }
}
