namespace IxteMex.Api.Delivery
{
    /// <summary>
    /// Moves the data an older plugin kept into the places this one reads.
    /// </summary>
    internal interface IUpgrageManager
    {
        void UpgradePersitentDataIfNeed();
    }
}
