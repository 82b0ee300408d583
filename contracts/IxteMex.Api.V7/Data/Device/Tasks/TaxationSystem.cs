namespace IxteMex.Api.Data.Device.Tasks
{
    public enum TaxationSystem
    {
        COMMON,
        SIMPLIFIED1,
        SIMPLIFIED2,
        SINGLETAXONIMPUTEDINCOME,
        SINGLEAGRICULTURALTAX,
        PATENT,
    }
}
