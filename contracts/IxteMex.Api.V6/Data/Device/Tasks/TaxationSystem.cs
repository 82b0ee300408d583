namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// TaxationSystem as plug-in API V6 names it.
    /// </summary>
    public enum TaxationSystem
    {
        COMMON,
        SIMPLIFIED1,
        SIMPLIFIED2,
        SINGLETAXONIMPUTEDINCOME,
        SINGLEAGRICULTURALTAX,
        PATENT
    }
}
