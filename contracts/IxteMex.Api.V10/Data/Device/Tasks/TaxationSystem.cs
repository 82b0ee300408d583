namespace IxteMex.Api.Data.Device.Tasks
{
    public enum TaxationSystem
    {
        COMMON,
        PATENT,
        SIMPLIFIED1,
        SIMPLIFIED2,
        SINGLEAGRICULTURALTAX,
        SINGLETAXONIMPUTEDINCOME,
    }
}
